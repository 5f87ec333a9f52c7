/* Stand-in for the display driver behind user32's EnumDisplaySettings: answers a fixed list of
   display modes, some sizes at two refresh rates, and one current mode.
   Built as libuser32.so, which Mono finds for [DllImport("user32.dll")] through LD_LIBRARY_PATH. */

typedef struct
{
  char dmDeviceName[32];
  short dmSpecVersion, dmDriverVersion, dmSize, dmDriverExtra;
  int dmFields, dmPositionX, dmPositionY, dmDisplayOrientation, dmDisplayFixedOutput;
  short dmColor, dmDuplex, dmYResolution, dmTTOption, dmCollate;
  char dmFormName[32];
  short dmLogPixels;
  int dmBitsPerPel, dmPelsWidth, dmPelsHeight, dmDisplayFlags, dmDisplayFrequency;
  int dmICMMethod, dmICMIntent, dmMediaType, dmDitherType, dmReserved1, dmReserved2, dmPanningWidth, dmPanningHeight;
} DEVMODEA;

#define ENUM_CURRENT_SETTINGS -1

static const int modes[][3] =
{
  { 800, 600, 60 }, { 1024, 768, 60 }, { 1024, 768, 75 }, { 1280, 720, 60 },
  { 1280, 1024, 60 }, { 1600, 900, 60 }, { 1920, 1080, 60 }, { 1920, 1080, 144 }
};
static const int current = 6;

int EnumDisplaySettingsA(const char *deviceName, int modeNum, DEVMODEA *devMode)
{
  int index = modeNum == ENUM_CURRENT_SETTINGS ? current : modeNum;
  if(index < 0 || index >= (int)(sizeof(modes) / sizeof(modes[0])))
  {
    return 0;
  }
  devMode->dmPelsWidth = modes[index][0];
  devMode->dmPelsHeight = modes[index][1];
  devMode->dmDisplayFrequency = modes[index][2];
  devMode->dmBitsPerPel = 32;
  return 1;
}
