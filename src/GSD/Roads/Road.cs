using UnityEngine;
using GSD.Roads.Splination;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace GSD.Roads
{
    public enum SignPlacementSubTypeEnum
    {
        Center,
        Left,
        Right
    };

    public enum RailingTypeEnum
    {
        None,
        Generic1,
        Generic2,
        K_Rail,
        WBeam
    };

    public enum RailingSubTypeEnum
    {
        Both,
        Left,
        Right
    };

    public enum CenterDividerTypeEnum
    {
        None,
        K_Rail,
        KRail_Blinds,
        Wire,
        Markers
    };

    public enum EndCapTypeEnum
    {
        None,
        WBeam,
        Barrels3Static,
        Barrels3Rigid,
        Barrels7Static,
        Barrels7Rigid
    };

    public enum AxisTypeEnum
    {
        X, Y, Z
    }

    public enum RoadUpdateTypeEnum
    {
        Full,
        Intersection,
        Railing,
        CenterDivider,
        Bridges
    }
}
