namespace Mana.GameComponent.Common.UI.Tutorial.ViewParts
{
  /// <summary>
  /// チュートリアルのユニットドラッグ通知のView: a drag from a unit on the field to its target, shown as the hand card
  /// drag is (start and end notices placed by "sx, sy, sw, sh, ex, ey, ew, eh", an arrow between them and the hand
  /// moving along it); only the prefab's art differs.
  /// </summary>
  public class TutorialUnitDragParts : TutorialHandCardDragParts
  {
  }
}
