/*
 * Lists three request kinds: normal, forced, and cancel.
 */
using UnityEngine;

public enum GetEventType
{
    Normal,
    Forced,
    Cancel
}
