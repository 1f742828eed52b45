using UnityEngine;

public class MapSpaUVAnimation : MonoBehaviour
{
    public MeshRenderer spaMeshRenderer;

    private float offsetX;

    public float speed = -5;

	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
	    
        // With the default speed of -5, the offset falls and wraps from 0 back to 1 every 5
        // seconds.
        offsetX += Time.deltaTime / speed;
        if (offsetX > 1f)
	    {
            offsetX = 0f;
	    }
        if (offsetX < 0f)
	    {
	        offsetX = 1f;
	    }

        spaMeshRenderer.material.mainTextureOffset=new Vector2(offsetX,0);
	}
}
