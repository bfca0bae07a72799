/*
 * Runs one queued request to delete all entries of a given type from an annual purchasing plan,
 * and reports how the delivery went. SendItem reads the plan id, type, company code, user code and
 * async request id from the item's XML. It then runs the delete-all business transaction under
 * that user's session and marks the async request processed on success. On failure it adds an
 * error report, and once the item's retry counter reaches MaxNumberOfRetries it sends a system
 * notification. That notification is switched on or off by an application setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fenlalio.Communication.Library.DispatcherAgent;
using Fenlalio.CommonLibrary.Entities.Communications;
using Fenlalio.CommonLibrary.Utils;
using Fenlalio.CommonLibrary.Common;
using Fenlalio.CommonLibrary.BusinessTransactions;
using Fenlalio.CommonLibrary.Entities.Common;
using System.Xml;
using System.Configuration;

using Fenlalio.CommonLibrary.SOA;

using CompanyAppEntities = AlneDex.Entities.Marketplace.App;
using AlneDex.Services.Community.Contracts.Administration;
using AlneDex.Entities.Marketplace.App;
using AlneDex.Entities.Marketplace.App.BusinessTransactions;

namespace Fenlalio.Communication.Library.DeleteAllAcquisitionsDispatcherAgent
{
    public class DeleteAllAcquisitionsDispatcherAgent : DispatcherAgentBase
    {
        #region Public Methods

        public override IEnumerable<DeliveryReport> SendItem(OutboxItem item, IEnumerable<CommunicationAddress> targetRecipients, bool isAsyncCall)
        {
            List<DeliveryReport> deliveryReportList = new List<DeliveryReport>();

            // Only the first recipient is used; any further recipients get no report.
            CommunicationAddress primaryRecipient = targetRecipients.FirstOrDefault();
            if (primaryRecipient == null)
            {
                string destinationErrorMessage = "No recipient specified.";
                // The recipient passed here is null, since this branch runs only when no recipient
                // exists.
                AddErrorsToDeliveryReportList(deliveryReportList, primaryRecipient, destinationErrorMessage);
            }
            else
            {
                XmlDocument xmlData = new XmlDocument();
                // Parsing happens outside the try block, so malformed XML or a bad number in the
                // fields below is thrown to the caller rather than turned into an error report.
                xmlData.LoadXml(item.ContentData);

                // Expects a DataFields root whose children hold each value as text; a missing
                // element makes the indexer return null and the read throw.
                long appId = long.Parse(xmlData["DataFields"]["appId"].InnerXml);
                int type = int.Parse(xmlData["DataFields"]["type"].InnerXml);
                string companyCode = xmlData["DataFields"]["companycode"].InnerXml;
                string userCode = xmlData["DataFields"]["usercode"].InnerXml;

                long asyncRequestId = long.Parse(xmlData["DataFields"]["asyncRequestId"].InnerXml);

                AsyncRequest asyncRequest = AsyncRequest.Repository.GetById(asyncRequestId);

                // The plan's relation id is read inside the try below, so a plan that cannot be
                // used there ends up as a caught error.
                AnnualPurchasingPlan annualPurchasingPlan = AnnualPurchasingPlan.Repository.GetById(appId);

                // The session carries the requesting user and company from the item, so the
                // deletion runs on their behalf; the transaction is disposed when the block ends.
                using (var businessTransactionAppAnnualPurchasingPlanNADeleteAll = new AnnualPurchasingPlanNADeleteAllBusinessTransaction(
                new ApplicationInfo()
                {
                    ClientApplicationName = CommonSettings.ApplicationName,
                    ClientApplicationDateTime = DateTime.UtcNow
                },
                new SessionInfo()
                {
                    ResponsibleUser = userCode,
                    LoggedCompanyCode = companyCode
                },
                new ProcessInfo()))
                {
                    try
                    {
                        // The integer type is cast straight to TypeLOVEnum; a C# enum cast accepts
                        // any int, even one with no named member.
                        businessTransactionAppAnnualPurchasingPlanNADeleteAll.Input = new AnnualPurchasingPlanNADeleteAllBusinessTransactionInput
                        {
                            QueryParameters = new AnnualPurchasingPlanNADeleteAllQueryParameters
                            {
                                AnnualRelationAPPId = annualPurchasingPlan.AnnualPurchasingPlanRelation.Id,
                                AnnualPurchasingPlanAPPId = appId,
                                Type = (TypeLOVEnum)type
                            }
                        };

                        businessTransactionAppAnnualPurchasingPlanNADeleteAll.Execute();

                        // A null QueryResult counts as a failure, and the async request keeps its
                        // current state.
                        if (businessTransactionAppAnnualPurchasingPlanNADeleteAll.Output.QueryResult == null)
                        {
                            AddErrorsToDeliveryReportList(deliveryReportList, primaryRecipient, string.Format("Error Deleting All AnnualPurchasingAPPNA from App{0}", appId.ToString()));

                            // If MaxNumberOfRetries were 3, a counter of 3 sends the notification
                            // while a counter of 2 does not.
                            if (item.RetryCounter >= MaxNumberOfRetries)
                            {
                                SendSystemNotification(userCode, companyCode, appId.ToString());
                            }

                        }
                        else
                        {
                            #region Update AsyncRequest
                            // The async request is saved as processed only after the transaction
                            // has returned a result.
                            asyncRequest.State = AsyncRequestStateEnum.Processed;
                            AsyncRequest.Repository.Save(asyncRequest);
                            #endregion

                            AddSuccessToDeliveryReportList(deliveryReportList, primaryRecipient, AcknowledgeTypeEnum.SuccessAsync);
                        }
                    }
                    catch (Exception)
                    {
                        AddErrorsToDeliveryReportList(deliveryReportList, primaryRecipient, string.Format("Error Deleting All AnnualPurchasingAPPNA from App{0}", appId.ToString()));
                        if (item.RetryCounter >= MaxNumberOfRetries)
                        {
                            // At the retry limit the item is recorded as failed first, and then
                            // the notification is sent.
                            InsertOutboxErrorMaxRetry(item);
                            SendSystemNotification(userCode, companyCode, appId.ToString());
                        }
                    }
                }
            }

            return deliveryReportList;
        }

        private void SendSystemNotification(string userCode, string companyCode, string appId)
        {
            // The setting must be present and read as a boolean; Convert.ToBoolean accepts "true"
            // or "false" in any case and throws on other text.
            if (ConfigurationManager.AppSettings["SystemNotificationEnabled"] != null && Convert.ToBoolean(ConfigurationManager.AppSettings["SystemNotificationEnabled"]))
            {
                // The notification is sent as the system company and user, while the failing user
                // and company appear only in the body.
                RequestMessageInfo requestMessageInfo = new RequestMessageInfo
                {
                    ApplicationName = CommonSettings.ApplicationName,
                    CompanyCode = CommonSettings.SystemCompanyCode,
                    UserCode = CommonSettings.SystemUserCode
                };

                SendSystemNotificationRequestMessage requestMessage = new SendSystemNotificationRequestMessage(requestMessageInfo);

                // The body is built as HTML, using br tags for line breaks.
                string messageBody = "The maximum number of retries were reached when trying to delete the acquisitions.<br/><br/>### IMPUT DATA ###<br/><br/>";
                messageBody += string.Format("Creator user: {0}<br/>", userCode);
                messageBody += string.Format("Creator company code: {0}<br/>", companyCode);
                messageBody += string.Format("Annual Purchasing Plan: {0}<br/>", appId);

                requestMessage.MessageSubject = "[Alnedex - Warning] - An outboxitem is in failed state!";
                requestMessage.MessageBody = messageBody;

                // A new service client is created for this single call and disposed right after
                // it.
                using (AdministrationServiceClient administrationService = new AdministrationServiceClient())
                {
                    administrationService.SendSystemNotification(requestMessage);
                }
            }
        }

        #endregion Public Methods
    }
}
