/*
 * Names the three kinds of base: club, match and event.
 */
using UnityEngine;

public enum BaseType 
{
	Club,
	Match,
	Event
}
