/*
 * Responds to security and property-guard violation events raised elsewhere in the app. OnCreated
 * registers two static handlers for the lifetime of this singleton. Each reported violation is
 * logged as an analysis event, with the logged-in player as both violator and reporter, and the
 * log queue is flushed. The client then blocks its own purchase and storage transactions, and a
 * coroutine quits the application after a random delay. Security events of type
 * RestorePointCompromised are skipped.
 */
namespace Mana.Framework.Violation
{
    using Mana.Model.AnalysisLog;
    using System;
    using System.Collections;
    using UniRx;
    using UnityEngine;

    public class ViolationManager : GameComponent.GameSingleton<ViolationManager>
    {
        public enum ViolationType
        {
            GuardProperty,
        }

        protected override void OnCreated()
        {
            base.OnCreated();

            RegisterHandler();
        }

        private void RegisterHandler()
        {
            // AddTo(this) ties each registration to this component, so the callbacks are released
            // when it is destroyed.
            MIDEFEN.DomainEvents.DomainEvents.RegisterCallback<TeldaRel.Security.SecurityViolationEvent>(Handler.OnSecurityViolationEvent)
                .AddTo(this);
            MIDEFEN.DomainEvents.DomainEvents.RegisterCallback<GuardProperty.PropertyViolationEvent>(Handler.OnPropertyViolationEvent)
                .AddTo(this);
        }

        private static class Handler
        {
            private static bool willCrash;

            public static void OnSecurityViolationEvent(TeldaRel.Security.SecurityViolationEvent e)
            {
                // One event can carry several types, and each type other than the skipped one
                // reports and starts its own rejection. For example, two such types produce two
                // logs and two quit coroutines.
                foreach (var type in e.Types)
                {
                    switch (type)
                    {
                        case TeldaRel.Security.ViolationType.RestorePointCompromised:
                            break;
                        default:
                            var playerId = Framework.GameComponent.GameSingleton<Framework.Login.LoginManager>.Instance.LoginPlayerId;
                            ReportViolation(playerId, playerId, type.ToString(), string.Empty);
                            StartRejectionProcess();
                            break;
                    }
                }
            }

            public static void OnPropertyViolationEvent(GuardProperty.PropertyViolationEvent e)
            {
                var playerId = Framework.GameComponent.GameSingleton<Framework.Login.LoginManager>.Instance.LoginPlayerId;

                // The property event's stack trace becomes the log message, truncated below.
                ReportViolation(playerId, playerId, ViolationType.GuardProperty.ToString(), e.StackTrace.ToString());
                StartRejectionProcess();
            }

            private static void ReportViolation(int violationPlayerId, int reportPlayerId, string violationType, string message)
            {
                // Keeps at most 1000 characters. A 2500-character trace keeps its first 1000, and
                // shorter or empty text is unchanged.
                var trailStackText = message.Substring(0, Mathf.Min(message.Length, 1000));
                var log = AnalysisLog_SYSTEM_VIOLATION_DETECTED.Create(violationPlayerId, reportPlayerId, violationType, trailStackText);
                AnalysisLogHelper.Enqueue(log);

                // The queue is flushed immediately rather than left for a later send.
                AnalysisLogManager.SendQueued();
            }

            private static void StartRejectionProcess()
            {
                // Transactions are blocked first, so none go out while the quit timer runs.
                EnableConnectionRejectByClient();

                // 時間を置いてクラッシュさせる
                MainThreadDispatcher.StartCoroutine(CrashCoroutine());
            }

            private static IEnumerator CrashCoroutine()
            {
                var rnd = new System.Random();
                // NextDouble is in [0, 1), so the wait is at least 30 and under 60 seconds. For
                // example, 0.5 gives 45.
                var seconds = 30 + (float)rnd.NextDouble() * 30;
                yield return new WaitForSeconds(seconds);

                Framework.GameApplication.GameApplication.Instance.GracefulApplicationQuit();
            }

            private static void EnableConnectionRejectByClient()
            {
                // クライアント側で通信拒否
                MIDEFEN.Domain.TransactionObject.SakashoPurchase.IsBlock = true;
                MIDEFEN.Repository.StorableDaoTransactionBase.IsBlock = true;
            }
        }
    }
}
