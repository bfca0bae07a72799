/*
 * Seeds the in-memory repositories, turns on system notifications and passes one outbox item to
 * the dispatcher agent for a single recipient, then prints each delivery report, how many
 * acquisitions remain and the async request's state.
 */
#:project ../src/AlneDex.Tools.Library
// The host's part: the database's rows, the setting and the dispatcher's call.
using System;
using System.Configuration;
using AlneDex.Entities.Marketplace.App;
using Fenlalio.CommonLibrary.Entities.Communications;
using Fenlalio.Communication.Library.DeleteAllAcquisitionsDispatcherAgent;

AnnualPurchasingPlan.Repository.Save(new AnnualPurchasingPlan { Id = 1, AnnualPurchasingPlanRelation = new AnnualPurchasingPlanRelation { Id = 1 } });
for (long id = 1; id <= 4; id++)
{
    // Types alternate 1, 0, 1, 0 for ids 1 to 4, so a delete by type can leave two of the four.
    AnnualPurchasingPlanNA.Repository.Save(new AnnualPurchasingPlanNA { Id = id, AnnualRelationAPPId = 1, AnnualPurchasingPlanAPPId = 1, Type = (TypeLOVEnum)(id % 2) });
}
AsyncRequest.Repository.Save(new AsyncRequest { Id = 1 });
ConfigurationManager.AppSettings["SystemNotificationEnabled"] = "true";

// The first argument is required, and the retry counter is 0 when there is no second one.
OutboxItem item = new OutboxItem { ContentData = args[0], RetryCounter = args.Length > 1 ? int.Parse(args[1]) : 0 };
foreach (DeliveryReport report in new DeleteAllAcquisitionsDispatcherAgent().SendItem(item, new[] { new CommunicationAddress() }, true))
{
    Console.WriteLine($"{report.AcknowledgeType}: {report.ErrorMessage}");
}
Console.WriteLine($"Acquisitions left: {AnnualPurchasingPlanNA.Repository.FindAll(acquisition => true).Count}");
Console.WriteLine($"Async request: {AsyncRequest.Repository.GetById(1).State}");
