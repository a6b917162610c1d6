/*
 * Shows the splash for three seconds, then loads the main scene through the loading screen.
 */
using UnityEngine;
using Tanks.Complete;

public class Splash : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
		Invoke("OpenMainMenu", 3.0f);
	}

	void OpenMainMenu(){
		LoadingScreenManager.LoadScene ("MainScene", Color.white);
	}
}
