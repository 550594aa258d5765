/*
 * Shows a finishing place by activating the matching place marker and letter objects, then writes
 * the same title text to a label and its shadow. A static instance, set in Awake, gives other code
 * access to the last awakened Rank.
 */
using UnityEngine;
using UnityEngine.UI;


public class Rank : MonoBehaviour {

    public GameObject rank1, rank2, rank3, rank4;
    public GameObject RankLetter1, RankLetter2, RankLetter3, RankLetter4;


    public GameObject title;
    public GameObject titleShadow;



    public static Rank instance;
    // Use this for initialization
    void Awake () {
        instance = this; 
    }

    /// <summary>
    /// Rank 1 and -1 both show the first-place marker; -1 also picks the SURVIVED title.
    /// </summary>
    public void setRanking(int rank, int type)
    {
        // Markers are only switched on here, never off, so a second call with another rank leaves
        // the earlier marker showing; ranks other than 1 to 4 and -1 show no marker, but the title
        // is still set.
        switch(rank)
        {
            case 1:
                rank1.SetActive(true);
                RankLetter1.SetActive(true);
                break;
            case 2:
                rank2.SetActive(true);
                RankLetter2.SetActive(true);
                break;
            case 3:
                rank3.SetActive(true);
                RankLetter3.SetActive(true);
                break;
            case 4:
                rank4.SetActive(true);
                RankLetter4.SetActive(true);
                break;
            case -1:
                rank1.SetActive(true);
                RankLetter1.SetActive(true);
                break;
        }
        setTitle(type,rank);
    }

    public void setTitle(int type,int rank)
    {
        // Rank -1 ignores type entirely; otherwise only types 1, 2 and 3 set a title, and any
        // other type leaves the previous text in place.
        if (rank == -1)
        {
            title.GetComponent<Text>().text =  "SURVIVED";
            titleShadow.GetComponent<Text>().text =  "SURVIVED";
        }
        else
        {

            switch (type)
            {
                case 1:
                    title.GetComponent<Text>().text = "OUT OF FUEL";
                    titleShadow.GetComponent<Text>().text = "OUT OF FUEL";
                    break;
                case 2:
                    title.GetComponent<Text>().text = "TOTALLY WRECKED";
                    titleShadow.GetComponent<Text>().text = "TOTALLY WRECKED";
                    break;
                case 3:
                    title.GetComponent<Text>().text = "NUCLEAR BLAST";
                    titleShadow.GetComponent<Text>().text = "NUCLEAR BLAST";
                    break;
            }
        }
     }
}
