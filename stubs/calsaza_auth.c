/*
 * Stand-in for lib/CalsazaAuth.dll, the box's licence library. It always refuses: no licence is
 * issued, and every box reads as not activated with no days left. It writes and reads no file.
 */

int initAuth(int startTime, int endTime, int activateState, char *snNumber, char *filePath)
{
    return -1;
}

int getCountDownTheDays(int currentTime, char *filePath)
{
    return 0;
}

int getActivateState(int currentTime, char *filePath)
{
    return 0;
}
