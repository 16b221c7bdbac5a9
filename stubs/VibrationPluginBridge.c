/* Stand-in for the iOS native vibration bridge that the iOS build links in ("__Internal").
   There is no vibrator here: the bridge keeps the last number it was given, so it can be read back. */
static int last_number = -1;

void VibrationPluginBridge(int i) { last_number = i; }

int VibrationPluginBridgeLastNumber(void) { return last_number; }
