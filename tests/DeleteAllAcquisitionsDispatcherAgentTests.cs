/*
 * Runs the dispatcher agent against acquisitions saved in the static repositories. The tests check
 * its delivery reports, what it deletes and the async request's state. They also check when it
 * records an outbox error and writes a notification to the console. xUnit builds a new instance
 * for each test, so the agent and recipients start fresh, but repository rows persist from test to
 * test.
 */
using System;
using System.Configuration;
using System.IO;
using AlneDex.Entities.Marketplace.App;
using Fenlalio.CommonLibrary.Entities.Communications;
using Fenlalio.Communication.Library.DeleteAllAcquisitionsDispatcherAgent;
using Xunit;

namespace AlneDex.Tools.Library.Tests
{
    public class DeleteAllAcquisitionsDispatcherAgentTests
    {
        private readonly DeleteAllAcquisitionsDispatcherAgent agent = new DeleteAllAcquisitionsDispatcherAgent();
        private readonly CommunicationAddress[] recipients = { new CommunicationAddress() };

        private static OutboxItem Item(long appId, int retryCounter)
        {
            // The content always carries type 1 and async request 1, with empty company and user
            // codes.
            return new OutboxItem { ContentData = $"<DataFields><appId>{appId}</appId><type>1</type><companycode/><usercode/><asyncRequestId>1</asyncRequestId></DataFields>", RetryCounter = retryCounter };
        }

        private static void SaveAcquisition(long id, long appId, int type)
        {
            // The relation id and the plan id are both set to appId.
            AnnualPurchasingPlanNA.Repository.Save(new AnnualPurchasingPlanNA { Id = id, AnnualRelationAPPId = appId, AnnualPurchasingPlanAPPId = appId, Type = (TypeLOVEnum)type });
        }

        [Fact]
        public void DeletesThePlansAcquisitionsOfTheTypeOnly()
        {
            AnnualPurchasingPlan.Repository.Save(new AnnualPurchasingPlan { Id = 1, AnnualPurchasingPlanRelation = new AnnualPurchasingPlanRelation { Id = 1 } });
            AsyncRequest.Repository.Save(new AsyncRequest { Id = 1 });
            SaveAcquisition(1, 1, 1);
            SaveAcquisition(2, 1, 2);
            SaveAcquisition(3, 2, 1);

            // Of the three acquisitions, only id 1 has app 1 and type 1. Id 2 differs by type and
            // id 3 by app, so two remain.
            DeliveryReport report = Assert.Single(agent.SendItem(Item(1, 0), recipients, true));

            Assert.Equal(AcknowledgeTypeEnum.SuccessAsync, report.AcknowledgeType);
            Assert.Null(AnnualPurchasingPlanNA.Repository.GetById(1));
            Assert.Equal(2, AnnualPurchasingPlanNA.Repository.FindAll(acquisition => true).Count);
            Assert.Equal(AsyncRequestStateEnum.Processed, AsyncRequest.Repository.GetById(1).State);
        }

        [Fact]
        public void ReportsAnErrorWithoutRecipient()
        {
            DeliveryReport report = Assert.Single(agent.SendItem(Item(1, 0), new CommunicationAddress[0], true));

            Assert.Equal("No recipient specified.", report.ErrorMessage);
        }

        [Fact]
        public void FailedDeletionIsRecordedAndNotifiedOnTheLastRetryOnly()
        {
            ConfigurationManager.AppSettings["SystemNotificationEnabled"] = "true";
            StringWriter console = new StringWriter();
            Console.SetOut(console);

            // No plan 7 is saved in these tests, and the delete is expected to fail. At retry 2
            // only an error report comes back.
            DeliveryReport report = Assert.Single(agent.SendItem(Item(7, 2), recipients, true));

            Assert.Equal("Error Deleting All AnnualPurchasingAPPNA from App7", report.ErrorMessage);
            Assert.Empty(agent.OutboxErrors);
            Assert.Empty(console.ToString());

            // Retry 3 equals the default MaxNumberOfRetries. The same agent now holds one outbox
            // error, and the notification reaches the captured console.
            agent.SendItem(Item(7, 3), recipients, true);

            Assert.Single(agent.OutboxErrors);
            Assert.Contains("Annual Purchasing Plan: 7", console.ToString());
        }
    }
}
