/*
 * Stand-in for the desktop's user32.dll: ShowWindow and SetForegroundWindow, with which the main
 * program (005 MainController.IsAlreadyRunning) brings forward the window of a copy that already
 * runs. Mono reports no window handle for another process (MainWindowHandle is 0), so there is
 * no window to restore or bring forward: both return FALSE, as for a handle that names no window.
 */
int ShowWindow(void *hWnd, int nCmdShow) { return 0; }
int SetForegroundWindow(void *hWnd) { return 0; }
