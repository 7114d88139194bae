using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Information;
using Mana.Service.Information;
using Mana.Service.Sakasho.Inquiry;
using MIDEFEN.Repository;
using Xunit;

namespace Mana.Tests.Services
{
    public class InformationServiceTests
    {
        private static long Unix(DateTime utc)
        {
            return (long)(utc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        [Fact]
        public void News_ReadLogIsSavedAndTheNewsIsNoLongerNew()
        {
            ServerSession.NewPlayer();
            var now = new DateTime(2026, 12, 13, 12, 0, 0, DateTimeKind.Utc);
            SakashoServer.Now = now;
            SakashoServer.Informations.Add(new Dictionary<string, object>
            {
                ["id"] = 5L, ["kind"] = 1L, ["title"] = "Maintenance", ["opened_at"] = Unix(now.AddDays(-1)),
            });
            SakashoServer.Informations.Add(new Dictionary<string, object>
            {
                ["id"] = 6L, ["kind"] = 2L, ["title"] = "Old news", ["opened_at"] = Unix(now.AddDays(-10)),
            });

            var page = ServerSession.Wait(new SakashoGetInformationProcess().StartProcess(1, 30));
            Assert.Equal(new[] { 5, 6 }, page.EntryList.Select(info => info.ID));
            var fresh = page.EntryList[0];
            var status = new GetNewsNewStatusForUserService();
            Assert.True(status.IsNew(fresh));
            Assert.False(status.IsNew(page.EntryList[1]));

            var tx = new StorableDaoTransaction();
            new SaveUserNewsReadLogService(new NewsTopModel(fresh, false)).Execute(tx);
            ServerSession.Wait(tx.Commit());

            ServerSession.LoadPlayerData();
            var logs = new GetUserNewsReadLogsService().GetModel();
            Assert.True(logs.IsNewsRead(5));
            Assert.False(logs.IsNewsRead(6));
            Assert.False(new GetNewsNewStatusForUserService().IsNew(fresh));
        }

        [Fact]
        public void Inquiry_ResponsesArePagedFromTheServer()
        {
            ServerSession.NewPlayer();
            for (int i = 1; i <= 31; i++)
            {
                SakashoServer.InquiryResponses.Add(new Dictionary<string, object>
                {
                    ["id"] = (long)i, ["inquiry"] = "question " + i, ["response"] = i == 1 ? "answer 1" : null,
                });
            }

            var first = ServerSession.Wait(new SakashoGetInquiryResponsesProcess().StartProcess(1, 30));
            Assert.Equal(30, first.EntryList.Count);
            Assert.True(first.HasNext);
            Assert.Equal("answer 1", first.EntryList[0].Response);
            var second = ServerSession.Wait(new SakashoGetInquiryResponsesProcess().StartProcess(2, 30));
            Assert.Equal(31, second.EntryList.Single().ID);
            Assert.Equal(string.Empty, second.EntryList.Single().Response);
        }
    }
}
