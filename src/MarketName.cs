/*
 * Names distribution channels and sign-up modes; the first member is the zero default.
 */
using UnityEngine;

public enum MarketName
{
    HamrahAval,
    Irancell,
    CAFEBAZAAR,
    NoSignUpAndSubscribe,
    GOOGLEPLAY,
    SELFPUBLISH,
    GUESTONLY
}
