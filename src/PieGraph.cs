using UnityEngine;
using UnityEngine.UI;

public class PieGraph : MonoBehaviour
{
    public Color[] colors;
    public GameObject[] texts;
    public Image wedgePrefab;
    public GameObject[] numbers;
    int[] values = new int[4];

    void Start()
    {
        // values must be filled before GraphMaker divides by their sum.
        SetPlayerGraph();
        GraphMaker();        
    }

    void GraphMaker()
    {
        //the original variables for the angles and the summ of the values 
        float summ = 0; float angle = 0; float oldangle;float midAngle;
        //foreach value we add it to the sums
        for (int i = 0; i < values.Length; i++)
        {
            // With every count at zero the offsets still give a sum of 10, so the division below
            // is not by zero.
            summ += values[i];
        }
        //for each object
        for (int i = 0; i < values.Length; i++)
        {
            //we make a new instance from the Image ( our slice of the pie chart )
            Image img = Instantiate(wedgePrefab);
            //we set the parent of this instance to be the piechart itself
            img.transform.SetParent(transform, false);
            //we color it the same color as its number and name color
            img.color = colors[i];
            //and set its fillamount to be the value of this slice divided by the summ of the values
            img.fillAmount = values[i] / summ;
            //then set its original rotation
            img.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
            //temp variable to hold the old angle
            oldangle = angle;
            //we increment angle to the next wedge 
            angle -= img.fillAmount * 360;
            //then set the texts(names) rotation to be the middle of the previous wedge and this wedge
            texts[i].transform.rotation = Quaternion.Euler(new Vector3(0, 0, (angle + oldangle) / 2));
            //secondly where should the numbers be (text in number pos) 
            midAngle = (angle + oldangle) / 2;
            //set its rotation accordingly
            numbers[i].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, midAngle * -1));
        }
    }

    /// <summary>
    /// Each count is offset for the chart only, losses +4 down to first places +1. The profile is
    /// saved with the raw counts.
    /// </summary>
    void SetPlayerGraph()
    {
        //set the loses
        values[0] = UserDataInit.instance.loseTimes + 4;
        values[1] = UserDataInit.instance.count3rd + 3;
        values[2] = UserDataInit.instance.count2nd + 2;
        values[3] = UserDataInit.instance.count1st + 1;
        Profile.Instance.Offline.Count1st.LocalValue = UserDataInit.instance.count1st;
        Profile.Instance.Offline.Count2nd.LocalValue = UserDataInit.instance.count2nd;
        Profile.Instance.Offline.Count3rd.LocalValue = UserDataInit.instance.count3rd;
        Profile.Instance.Offline.LoseTimes.LocalValue = UserDataInit.instance.loseTimes;
        Profile.Instance.UpdateAndSaveOffline();
        

    }
}
