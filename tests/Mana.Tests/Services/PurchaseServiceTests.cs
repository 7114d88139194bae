using System.Collections.Generic;
using System.Linq;
using Mana.Model.Purchase;
using Mana.Service.Purchase;
using Mana.Service.Sakasho.Payment;
using Mana.Service.Sakasho.Purchase;
using TeldaRel.Transaction;
using UniRx;
using UnityEngine;
using Xunit;
using static MIDEFEN.Domain.TransactionObject.SakashoPurchase;

namespace Mana.Tests.Services
{
    public class PurchaseServiceTests
    {
        /// <summary>
        /// Gems in the store as the gem purchase window buys them: a young player's purchase over the month's limit is
        /// refused with the limit; a purchase whose answer was lost (the game closed) waits for recovery, blocks the
        /// next purchase, and the recovery gives its balance.
        /// </summary>
        [Fact]
        public void GemPurchase_OverTheAgeLimitRefused_InterruptedOneRecovered()
        {
            ServerSession.NewPlayer();
            SakashoServer.Products.Add(new Dictionary<string, object> { ["id"] = 5L, ["currency_id"] = 100L, ["price"] = 120L, ["amount"] = 10L, ["product_type"] = 1L });
            SakashoInAppPurchase.AgeZones.Add(new Dictionary<string, object> { ["name"] = "under16", ["upper_limit"] = 15L, ["payment_limit"] = 5000L });
            SakashoInAppPurchase.AgeZones.Add(new Dictionary<string, object> { ["name"] = "adult", ["lower_limit"] = 16L });
            SakashoServer.PurchasesPaid = true;

            AgeZoneService.ResetProcessCache();
            var ageZones = new AgeZoneService();
            PlayerAgeZone zone = null;
            ageZones.GetPlayerAgeZone(z => zone = z);
            EngineLoop.RunUntil(() => zone != null, 10);
            Assert.False(zone.HasSetBirthday);
            bool stored = false;
            ageZones.StoreBirthday(SakashoServer.Now.Year - 10, 1, () => stored = true);
            EngineLoop.RunUntil(() => stored, 10);
            zone = null;
            ageZones.GetPlayerAgeZone(z => zone = z);
            EngineLoop.RunUntil(() => zone != null, 10);
            Assert.True(zone.HasSetBirthday);

            var purchase = new SakashoPurchaseProcess();
            var overLimit = Assert.Throws<SakashoPurchaseException>(() => ServerSession.Wait(purchase.StartProcess(5, 50)));
            Assert.Equal(SakashoErrorId.APP_PAYMENT_LIMIT, overLimit.ErrorId);
            Assert.Equal(15, overLimit.MaxAge);
            Assert.Equal(5000, overLimit.PaymentLimitYen);

            // The purchase goes through on the server, but the game closes before the answer arrives.
            purchase.StartProcess(5, 1).Subscribe(_ => Assert.Fail("the answer was lost"));
            SakashoServer.DropConnection();
            EngineLoop.Reset();
            TransactionManager.Reset();

            Assert.True(ServerSession.Wait(new SakashoGetPurchasingProcess().StartProcess()).AbortedTransactionExists);
            var duplicate = Assert.Throws<SakashoPurchaseException>(() => ServerSession.Wait(purchase.StartProcess(5, 1)));
            Assert.Equal(SakashoErrorId.APP_DUPLICATE_TRANSACTION, duplicate.ErrorId);

            var recovered = ServerSession.Wait(new SakashoRecoverProcess().StartProcess());
            Assert.Equal(10, recovered.Success.EntryList.Single().Response.BalancesContainer.EntryList.Single().Total);
            Assert.False(ServerSession.Wait(new SakashoGetPurchasingProcess().StartProcess()).AbortedTransactionExists);
        }
    }
}
