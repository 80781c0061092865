/*
 * Declares a parameterless back-button handler delegate that returns a bool.
 */
using UnityEngine;

public delegate bool BackButtonHandlerDelegate();
