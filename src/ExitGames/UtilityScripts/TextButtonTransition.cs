/*
 * Switches the attached Text between HoverColor and NormalColor as the pointer enters and leaves,
 * which gives a plain text label a hover effect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ExitGames.UtilityScripts
{
    [RequireComponent(typeof(Text))]
    public class TextButtonTransition : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private Text _text;
        public Color NormalColor = Color.white;
        public Color HoverColor = Color.black;

        public void Awake()
        {
            // Cached once in Awake, and RequireComponent ensures a Text is present.
            this._text = GetComponent<Text>();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            this._text.color = this.HoverColor;
        }


        public void OnPointerExit(PointerEventData eventData)
        {
            this._text.color = this.NormalColor;
        }
    }
}
