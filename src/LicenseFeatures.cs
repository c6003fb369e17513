/*
 * License content flags, stored as integers in legacy userdata; AllDlc is 1 here but 8 in
 * AppFeatures.
 */
using System;

[Flags]
public enum LicenseFeatures
{
    None = 0,
    AllDlc = 1,
    SheetMusic = 1<<1,
    DlcStarterPack = 1<<2,
}
