using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;


public class TopManager : MonoBehaviour {
    public static TopManager instance;
    public GameObject topScene;

    private void Awake() {
        getInstance();
    }

    public void getInstance()
    {
        // Only the first instance stays, and any later copy destroys its whole GameObject.
        if (instance != null) { Destroy(this.gameObject); }
        else { instance = this; }
    }

    // Use this for initialization
    void Start () {
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
