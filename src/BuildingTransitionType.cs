/*
 * Flags enum of building transitions; MakeCustomizable equals Progress combined with
 * FreeCustomization (1 | 2 = 3).
 */
using System;

[Flags]
public enum BuildingTransitionType
{
    None = 0,
    Progress = 1,
    FreeCustomization = 2,
    MakeCustomizable = 3,
    FromCustomize = 4
};
