/*
 * Lists the resolutions the current display supports, through the user32 function
 * EnumDisplaySettings and a DEVMODE struct marshalled as ANSI. GetSupportedResolutions reuses one
 * DEVMODE for every call. It walks mode indices from zero until the call returns false and keeps
 * each distinct width and height. It then asks for the mode in use, reading it into the same
 * struct.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace MQELDiagnostics
{
  internal static class Win32
  {
    /// <summary>
    /// Passed as the mode number to get the mode in use instead of one from the list.
    /// </summary>
    private const int ENUM_CURRENT_SETTINGS = -1;

    /// <summary>
    /// Field order and sizes must match the native ANSI DEVMODE, since Sequential layout maps
    /// fields by position; under ANSI each 32-character ByValTStr field takes 32 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    private struct DEVMODE
    {
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
      public string dmDeviceName;
      public short dmSpecVersion;
      public short dmDriverVersion;
      public short dmSize;
      public short dmDriverExtra;
      public int dmFields;
      public int dmPositionX;
      public int dmPositionY;
      public int dmDisplayOrientation;
      public int dmDisplayFixedOutput;
      public short dmColor;
      public short dmDuplex;
      public short dmYResolution;
      public short dmTTOption;
      public short dmCollate;
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
      public string dmFormName;
      public short dmLogPixels;
      public int dmBitsPerPel;
      public int dmPelsWidth;
      public int dmPelsHeight;
      public int dmDisplayFlags;
      public int dmDisplayFrequency;
      public int dmICMMethod;
      public int dmICMIntent;
      public int dmMediaType;
      public int dmDitherType;
      public int dmReserved1;
      public int dmReserved2;
      public int dmPanningWidth;
      public int dmPanningHeight;
    }

    [DllImport("user32.dll", CharSet = CharSet.Ansi)]
    private static extern bool EnumDisplaySettings(string deviceName, int modeNum, ref DEVMODE devMode);

    /// <summary>
    /// The display modes of the primary display as "W x H", each size once in the driver's order
    /// </summary>
    public static List<string> GetSupportedResolutions(out string currentResolution)
    {
      List<string> resolutions = new List<string>();
      DEVMODE mode = new DEVMODE();
      // The API reads dmSize to tell which DEVMODE layout the caller passes, so it is set before
      // the first call.
      mode.dmSize = (short)Marshal.SizeOf(typeof(DEVMODE));

      // Modes also differ by colour depth and refresh rate, so one size appears several times;
      // 1920 x 1080 at 60 Hz and at 75 Hz adds one entry.
      for(int i = 0; EnumDisplaySettings(null, i, ref mode); i++)
      {
        string resolution = string.Format("{0} x {1}", mode.dmPelsWidth, mode.dmPelsHeight);
        if(!resolutions.Contains(resolution))
        {
          resolutions.Add(resolution);
        }
      }

      EnumDisplaySettings(null, ENUM_CURRENT_SETTINGS, ref mode);
      currentResolution = string.Format("{0} x {1}", mode.dmPelsWidth, mode.dmPelsHeight);

      return resolutions;
    }
  }
}
