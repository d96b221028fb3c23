/*
 * Turns the executing assembly's version into a timestamp, using the .NET auto-version scheme of
 * days and two-second steps after a fixed base.
 */
using System;
using System.Reflection;
using UnityEngine;

[RequireComponent(typeof(UnityEngine.UI.Text))]
public class BuildDate : MonoBehaviour
{
    [Tooltip("Date/time format.")]
    public string format = "g";
    void Start()
    {

    }
    public static Version Version()
    {
        return Assembly.GetExecutingAssembly().GetName().Version;
    }
    public static DateTime Date()
    {
        
        var version = Version();
        var baseDate = new DateTime(2000, 1, 1, 0, 0, 0);
       
        // For example, Build 3 with Revision 50 gives 3 days plus 100 seconds after the base.
        return baseDate.Add(new TimeSpan(version.Build, 0, 0, version.Revision * 2));

    }
    public static string ToString(string format = null)
    {
        return Date().ToString(format);
    }
}
