/*
 * Declares an exception type deriving from SystemException, with only a parameterless constructor.
 */
using System;
using UnityEngine;

class GameEndException : SystemException
{
    public GameEndException()
    {
    }
}
