/*
 * Fills one table row. The overloads set title, value and avatar, then title and value, then only
 * the title; fields not passed keep their current content.
 */
using UnityEngine;
using UnityEngine.UI;

public class DynamicTableRow : MonoBehaviour {

    public UILabel title;
    public UILabel value;
    public UI2DSprite avatar;

    public void SetRow(string rowTitle, string rowValue, Sprite rowAvatar) {
        title.text = rowTitle;
        value.text = rowValue;
        avatar.sprite2D = rowAvatar;
    }

    public void SetRow(string rowTitle, string rowValue) {
        title.text = rowTitle;
        value.text = rowValue;
    }

    public void SetRow(string rowTitle) {
        title.text = rowTitle;
    }
}
