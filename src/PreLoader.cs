using UnityEngine;

public class PreLoader : MonoBehaviour {
    CanvasGroup group;
    float loadTime;
    float minimumLogotime = 3;

	// Use this for initialization
	void Start ()
    {
        group = GetComponent<CanvasGroup>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Alpha follows Time.time since launch. It falls from 1 to 0 over the first second, then
        // rises again from three seconds on. At exactly three, neither branch runs.
        if (Time.time<minimumLogotime)
        {
            group.alpha = 1 - Time.time;
        }

        if (Time.time>minimumLogotime)
        {
            group.alpha = (Time.time- minimumLogotime);
        }
	}

}
