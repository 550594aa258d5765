/*
 * Animates a crowd texture by stepping the materials' offset through a columnCount by rowCount
 * grid every speedFrame milliseconds while canAnimate is set. Once canAnimate is cleared, steps
 * continue until the offset is back at zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StadiumCrowd : MonoBehaviour {
    public static StadiumCrowd share;
    public int columnCount;
    public int rowCount;
    public bool canAnimate;
    private bool canReset;
    public int speedFrame;
    public Material [] materials;

    private int columnCounter;
    private int rowCounter;
    private int counter;
    private float xOffset;
    private float yOffset;

void Awake()
{
    share = this;
}

    IEnumerator Start () {
        columnCounter = 0;
        rowCounter = 0;
        float speed = speedFrame / 1000f;

        while (true)
        {
            yield return new WaitForSeconds(speed);

            if (canAnimate)
            {
                Invoke("MoveOffset", 0);

            }
            else if(canReset)
            {
                Invoke("ResetOffset", 0);
            }
        }
        
    }
	
	void Update () {
    }

    void MoveOffset()
    {
        canReset = true;
        // Offsets use the counters before they advance: with 4 columns and 2 rows, frames run
        // (0,0), (0.25,0), (0.5,0), (0.75,0), (0,0.5) and so on, then back to (0,0).
        xOffset = columnCounter * 1.0f / columnCount;
        yOffset = rowCounter * 1.0f / rowCount;

        counter++;

        columnCounter ++;
        columnCounter %= columnCount;
        rowCounter = (counter / columnCount) % rowCount;

        foreach (Material mat in materials)
        {
            // Changing the shared materials affects every renderer that uses them.
            mat.mainTextureOffset = new Vector2(xOffset, yOffset);
        }
    }

    void ResetOffset()
    {
        if(xOffset == 0 && yOffset == 0)
        {
            canReset = false;
        }
        else
        {
            MoveOffset();
        }
    }
}
