/*
 * Extension toString on AndroidJavaProxy that logs an error and returns the AndroidJavaProxy
 * type's name.
 */
using System;
using UnityEngine;

public static class AndroidJavaRunnableProxyTester
{
    public static String toString(this AndroidJavaProxy proxy)
    {
        Debug.LogError("AndroidJavaRunnableProxyTester toString() Called.");

        return typeof(AndroidJavaProxy).ToString();
    }
}
