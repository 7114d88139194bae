/*
 * Drives a RadialBlur on a PostEffectCamera through a small state machine stepped in LateUpdate.
 * EnableRadialBlur and DisableRaidalBlur only record a task and wake the component. LateUpdate
 * then turns the effect on or off, copies the source component's settings to the live one every
 * frame while running, and disables itself once idle.
 */
using UnityEngine;
using Mana.GameComponent;

namespace Mana.Render.PostEffect
{
    public class RadialBlurHandler : GameBehaviour
    {
        enum LateUpdateTask
        {
            None,
            Start,  //启动
            Copy,   //复制
            Stop,   //停止
        }

        [SerializeField]
        private RadialBlur sourceRadialBlur;

        [SerializeField]
        private PostEffectCamera postEffectCamera;

        private RadialBlur destRadialBlur;

        private LateUpdateTask lateUpdateTask;

        public void EnableRadialBlur()
        {
            this.enabled = true;
            this.lateUpdateTask = LateUpdateTask.Start;
        }

        public void DisableRaidalBlur()
        {
            this.enabled = true;
            this.lateUpdateTask = LateUpdateTask.Stop;
        }

        private void CopyBlurParameter()
        {
            if (destRadialBlur != null && sourceRadialBlur != null)
            {
                destRadialBlur.IsBlurEnable = sourceRadialBlur.IsBlurEnable;
                destRadialBlur.BlurCenter = sourceRadialBlur.BlurCenter;
                destRadialBlur.BlurMask = sourceRadialBlur.BlurMask;
                destRadialBlur.BlurScale = sourceRadialBlur.BlurScale;
                destRadialBlur.BlurWhiteOut = sourceRadialBlur.BlurWhiteOut;
            }
        }

        private void LateUpdate()
        {
            switch (this.lateUpdateTask)
            {
                case LateUpdateTask.Start:
                    // Creates or reuses the RadialBlur on the effect camera and keeps it, so later
                    // frames copy settings onto it.
                    this.destRadialBlur = postEffectCamera.EnableImageEffect<RadialBlur>();
                    this.CopyBlurParameter();
                    this.lateUpdateTask = LateUpdateTask.Copy;
                    break;
                // Runs every frame while the blur is on, so changes to sourceRadialBlur show on
                // the next LateUpdate.
                case LateUpdateTask.Copy:
                    this.CopyBlurParameter();
                    break;
                case LateUpdateTask.Stop:
                    this.postEffectCamera.DisableImageEffect<RadialBlur>();
                    this.lateUpdateTask = LateUpdateTask.None;
                    break;
                // Reached once a stop has finished; disabling the component stops LateUpdate until
                // the next request.
                default:
                    this.enabled = false;
                    break;
            }
        }
    }
}
