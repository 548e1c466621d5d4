/*
 * Drives a rules dialog: top toggles switch which main panel is visible, and bottom toggles choose
 * which rules text asset fills the rules text. Close resets both groups to index 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class RulePanelControll : MonoBehaviour {
    public Toggle[] topToggle, botToggle;
    public GameObject[] mainPanel;
    private int preTopTogId;
    public TextAsset[] rules;
    public Text[] mainTxts;
    public Text rulesTxt;
    private int preBotTog;
    void OnEnable() {
            mainTxts [0].text = this.rules [6].text;
            rulesTxt.text = rules [0].text;
    }
    public void Close() {
        botToggle[0].isOn = true;
        topToggle[0].isOn = true;
        changeBotToggle(0);
        changeTopToggle(0);
    }

    public void changeTopToggle(int id) {
        // Skips re-selecting the current tab and toggle-off callbacks, so only a newly checked
        // toggle swaps panels.
        if (preTopTogId != id && topToggle[id].isOn) {
            mainPanel[preTopTogId].SetActive(false);
            preTopTogId = id;
            mainPanel[id].SetActive(true);
        }
    }

    public void changeBotToggle(int id) {
        if (preBotTog != id && botToggle[id].isOn) {
            preBotTog = id;
            rulesTxt.text = rules[id].text;
            // Other bottom toggles are unchecked by hand, keeping one selected.
            for (int i = 0; i < botToggle.Length; i++) { if (i != id) { botToggle[i].isOn = false;}}
        }
    }
}
