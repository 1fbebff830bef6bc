namespace SymeBex.Overlay.Enums
{
    /// <summary>
    /// What an overlay property sets on its char-gen item; SoldeNiaOverlayVM.Update maps each one
    /// to the item.
    /// </summary>
    public enum OverlayPropertyTypes
    {
        FillColor,
        TextColor,
        PositionX,
        PositionY,
        BGColor,
        Transparency,
        Anchor,
        Font,
        Text,
        FontSize,
        Shape,
        Width,
        Height,
        Logo,
        BorderThickness,
        BorderColor,
        DepthValue,
        MinimumDepth,
        MaximumDepth,
        DepthLine,
        DepthScale,
        HeadingDegrees,
        TurnCounter,
        Altitude,
        AltitudeLine,
        MaxAltitude,
        MinAltitude,
        DepthOutlineColor,
        SplitOrientation,
        PiPEnabled,
        PiPAr,
        PiPHeight,
        PiPVideo,
        PiPWidth,
        SplitAr,
        SplitEnabled,
        SplitVideo,
        SplitSize,
        PiPxOffset,
        PiPyOffset
    }
}
