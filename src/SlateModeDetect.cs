/*
 * Holds a static ConvertibleMode shared across the game and defines the SystemMetric and
 * ConvertibleMode enums.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlateModeDetect : MonoBehaviour
{
    public static ConvertibleMode currentMode;

    public void Awake()
    {

        Update();
    }

    void Update()
    {
        
        
    }

    public enum SystemMetric
    {
        SM_CONVERTABLESLATEMODE = 0x2003,
        SM_SYSTEMDOCKED = 0x2004,
        SM_TABLETPC = 0x56
    }

    public enum ConvertibleMode
    {
        LaptopDockedMode = 0x0,
        SlateTabletMode = 0x1
    }


}
