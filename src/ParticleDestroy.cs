using UnityEngine;

//Cached particle so can be destroyed upon end of animation
public class ParticleDestroy : MonoBehaviour {

    public float destroyTime;

	// Use this for initialization
	void Start () {
        Destroy(gameObject, destroyTime); //Destroy on end of animation
	}

    //notify the game manager that the animation has ended
    void OnDestroy()
    {
        // This runs on any destruction, including scene unload, not only the timed one.
        CGameManager.AnimationEnd();
    }	
}
