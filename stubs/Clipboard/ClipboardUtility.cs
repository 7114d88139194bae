// Stand-in for the native clipboard plugin (ClipboardUtility, not rebuilt): the text last copied, kept in memory (no system clipboard here).
using UniRx;

public static class ClipboardUtility
{
    /// <summary>The clipboard's text: setting Value copies, reading it pastes.</summary>
    public static readonly ReactiveProperty<string> Clipboard = new ReactiveProperty<string>(string.Empty);
}
