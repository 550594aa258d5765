/*
 * Holds byte keys for the encryption mode and two secrets, and the numeric values of the two
 * encryption modes.
 */
using UnityEngine;

public static class EncryptionDataParameters
{
    public const byte Mode = 0;
    public const byte Secret1 = 1;
    public const byte Secret2 = 2;
}

public enum EncryptionMode
{
    PayloadEncryption = 0,
    DatagramEncryption = 10
}
