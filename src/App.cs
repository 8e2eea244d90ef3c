/*
 * Holds the application version as a compile-time constant.
 */
using System;

using UnityEngine;

public class App : MonoBehaviour
{
    public const string Version = "1.0.0";
}
