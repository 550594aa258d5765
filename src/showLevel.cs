/*
 * Turns a total score into a level and fills a slider image with progress toward the next level,
 * for the local player via SetLevel or an opponent via SetLevelOpponent. Both write the level to a
 * ValueResult text when one is found.
 */
using UnityEngine;
using UnityEngine.UI;

public class showLevel : MonoBehaviour
{

    private int score;
    public Image _slider;
    public void SetLevel()
    {
        int score = UserDataInit.instance.onlineTotalScore;
        if (GameObject.Find("ValueResult") != null)
        {
            GameObject.Find("ValueResult").GetComponent<Text>().text = getLevel(score).ToString();
        }
        if (score < 5000)
        {
            _slider.fillAmount = (score) / (5000.0f);
        }
        else
        {
            // Progress is score past this level's threshold over the level's span; for 7500, level
            // 2 runs 5000 to 10000, giving 0.5.
            _slider.fillAmount = (float)(score - (scoreM(getLevel(score)))) / (float)(scoreM(getLevel(score) + 1) - (scoreM(getLevel(score))));
        }
    }


    public void SetLevelOpponent(int score)
    {
        if (GameObject.Find("ValueResult") != null)
        {
            GameObject.Find("ValueResult").GetComponent<Text>().text = getLevel(score).ToString();
        }

        Debug.Log("score " + score);
        Debug.Log("min " + scoreM(getLevel(score)));
        Debug.Log("max " + scoreM(getLevel(score) + 1));
        Debug.Log("length " + (scoreM(getLevel(score) + 1) - (scoreM(getLevel(score)))));

        if (score < 5000)
        {
            _slider.fillAmount = (score) / ((5000.0f));
            Debug.Log(gameObject.name + _slider.fillAmount);
        }
        else
        {
            _slider.fillAmount = (float)(score - (scoreM(getLevel(score)))) / (float)(scoreM(getLevel(score) + 1) - (scoreM(getLevel(score))));
            Debug.Log(gameObject.name + _slider.fillAmount);

        }
    }

    private int getLevel(int score)
    {
        int level = 0;
        if (score < 5000)
        {
            level = 1;
        }
        else
        {
            // Inverts scoreM: 5000, 10000 and 20000 give levels 2, 3 and 4 exactly, and scores in
            // between round down.
            level = (int)((75.0f + Mathf.Sqrt(score - 4375)) / 50.0f);
        }

        return level;
    }

    private int scoreM(int level)
    {
        // Threshold to reach a level: levels 2, 3, 4 and 5 need 5000, 10000, 20000 and 35000;
        // (level-2)(level-1) is always even, so halving is exact.
        return ((1 + (level - 2) * (level - 1) / 2) * 5000);
    }
}
