/*
 * Flags for unlockable app content that combine bitwise, e.g. FullVersion | SheetMusic = 3.
 */
using System;

[Flags]
public enum AppFeatures
{
    None = 0,
    FullVersion = 1,
    SheetMusic = 1 << 1,
    DlcStarterPack = 1 << 2,
    AllDlc = 1 << 3
}
