/*
 * Scrolls the vertical texture offset of two meshes in turn: whenever the offset wraps past 0 or
 * 1, scrolling switches to the other mesh, and the idle mesh keeps its last offset.
 */
using UnityEngine;

public class MapHauteUVAnimation : MonoBehaviour 
{

    public MeshRenderer MeshFirst;
    public MeshRenderer MeshSecond;

    private float offsetY;

    public float speed=3;

    private bool isPlayMeshFirst=true;

// Use this for initialization
void Start () 
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	    
        // The offset grows by deltaTime divided by speed, so with speed 3 it passes 1 after about
        // three seconds; a negative speed runs it downward into the reset below.
        offsetY += Time.deltaTime / speed;
        if (offsetY>1f)
	    {
            offsetY = 0f;
            isPlayMeshFirst = !isPlayMeshFirst;
	    }
        if (offsetY < 0f)
	    {
	        offsetY = 1f;
            isPlayMeshFirst = !isPlayMeshFirst;
	    }

        if (isPlayMeshFirst)
	    {
            MeshFirst.material.mainTextureOffset = new Vector2(0, offsetY);
	    }
        else
	    {
            MeshSecond.material.mainTextureOffset = new Vector2(0, offsetY);
	    }
	}
}
