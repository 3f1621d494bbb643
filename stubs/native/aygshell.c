/*
 * Stand-in for the device OS's aygshell.dll: SHRecognizeGesture, which ContextMenuSupport
 * (Intermec.Components.UI) calls on a stylus press to learn whether it is a tap-and-hold (the
 * gesture that opens a context menu). This machine has a mouse and no stylus hold: no press is
 * recognised as the gesture, so the press goes on as a click.
 */
int SHRecognizeGesture(void *info)
{
    return 0;
}
