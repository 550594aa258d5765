/*
 * Freezes the nearest parent ScrollRect while a pointer is held on this object, so pressing a
 * button inside a scroll list does not drag the list, and turns scrolling back on at release.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ExitGames.UtilityScripts
{
    public class ButtonInsideScrollList : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private ScrollRect scrollRect;

        void Start()
        {
            // Stays null when no ScrollRect is above this object, and then both handlers do
            // nothing.
            this.scrollRect = GetComponentInParent<ScrollRect>();
        }

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            if (this.scrollRect != null)
            {
                this.scrollRect.StopMovement();
                this.scrollRect.enabled = false;
            }
        }

        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
            if (this.scrollRect != null && this.scrollRect.enabled == false)
            {
                this.scrollRect.enabled = true;
            }
        }
    }
}
