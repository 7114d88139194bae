// Stand-in for the SpriteStudio player (SpriteStudio for Unity, not rebuilt: nothing is drawn): an animation played by index ends on the next frame and calls the end callback; a looping one never ends.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class Library_SpriteStudio
{
    public delegate bool FunctionCallBackPlayEnd(GameObject objectControl);

    public delegate void FunctionCallBackUserData(GameObject objectControl, string partsName, AnimationData animationDataParts, int animationNo, int frameNoDecode, int frameNoKeyData, KeyFrame.ValueUser.Data data, bool flagWayBack);

    public class AnimationData
    {
    }

    public static class KeyFrame
    {
        public class ValueUser
        {
            public class Data
            {
                public string Text = string.Empty;
            }
        }
    }
}

public class Script_SpriteStudio_PartsRoot : MonoBehaviour
{
    /// <summary>The animations of the root, by index (the art holds them; here they are listed as asked for).</summary>
    public List<string> ListAnimationName = new List<string>();

    public Library_SpriteStudio.FunctionCallBackPlayEnd FunctionPlayEnd;
    public Library_SpriteStudio.FunctionCallBackUserData FunctionUserData;

    public int AnimationNoPlaying { get; private set; } = -1;

    public int AnimationGetIndexNo(string animationName)
    {
        int index = ListAnimationName.IndexOf(animationName);
        if (index < 0)
        {
            ListAnimationName.Add(animationName);
            index = ListAnimationName.Count - 1;
        }
        return index;
    }

    public bool AnimationPlay(int no, int timesPlay)
    {
        if (no < 0 || no >= ListAnimationName.Count)
        {
            return false;
        }
        AnimationNoPlaying = no;
        StopAllCoroutines();
        if (timesPlay > 0)
        {
            StartCoroutine(_PlayToEnd());
        }
        return true;
    }

    private IEnumerator _PlayToEnd()
    {
        yield return null;
        AnimationNoPlaying = -1;
        if (FunctionPlayEnd != null)
        {
            FunctionPlayEnd(gameObject);
        }
    }
}
