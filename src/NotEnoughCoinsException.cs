using System;

/// <summary>
/// Thrown by the bet validators when the balance does not cover a stake.
/// </summary>
public class NotEnoughCoinsException : Exception
{
    public NotEnoughCoinsException()
    {
    }
}
