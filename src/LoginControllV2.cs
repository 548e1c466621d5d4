/*
 * A Unity component with one public parameterless method whose body does nothing.
 */
using UnityEngine;

public class LoginControllV2 : MonoBehaviour
{
	public void test()
	{
	}
}
