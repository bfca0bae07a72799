// Stand-in for the Fenlalio framework and common library; a repository in memory replaces the database.
using System;
using System.Collections.Generic;
using Fenlalio.CommonLibrary.Entities.Communications;

namespace Fenlalio.Communication.Library.DispatcherAgent
{
    public abstract class DispatcherAgentBase
    {
        public int MaxNumberOfRetries { get; set; } = 3;

        public readonly List<OutboxItem> OutboxErrors = new List<OutboxItem>();

        public abstract IEnumerable<DeliveryReport> SendItem(OutboxItem item, IEnumerable<CommunicationAddress> targetRecipients, bool isAsyncCall);

        protected void AddErrorsToDeliveryReportList(List<DeliveryReport> deliveryReportList, CommunicationAddress recipient, string errorMessage)
        {
            deliveryReportList.Add(new DeliveryReport { Recipient = recipient, AcknowledgeType = AcknowledgeTypeEnum.Error, ErrorMessage = errorMessage });
        }

        protected void AddSuccessToDeliveryReportList(List<DeliveryReport> deliveryReportList, CommunicationAddress recipient, AcknowledgeTypeEnum acknowledgeType)
        {
            deliveryReportList.Add(new DeliveryReport { Recipient = recipient, AcknowledgeType = acknowledgeType });
        }

        protected void InsertOutboxErrorMaxRetry(OutboxItem item)
        {
            OutboxErrors.Add(item);
        }
    }
}

namespace Fenlalio.CommonLibrary.Entities.Communications
{
    public class OutboxItem
    {
        public string ContentData { get; set; }
        public int RetryCounter { get; set; }
    }

    public class CommunicationAddress
    {
    }

    public class DeliveryReport
    {
        public CommunicationAddress Recipient { get; set; }
        public AcknowledgeTypeEnum AcknowledgeType { get; set; }
        public string ErrorMessage { get; set; }
    }

    public enum AcknowledgeTypeEnum
    {
        SuccessAsync,
        Error
    }
}

namespace Fenlalio.CommonLibrary.Entities.Common
{
    public class Entity<T> where T : Entity<T>
    {
        public static readonly Repository<T> Repository = new Repository<T>();

        public long Id { get; set; }
    }

    public class Repository<T> where T : Entity<T>
    {
        private readonly List<T> entities = new List<T>();

        public T GetById(long id)
        {
            return entities.Find(entity => entity.Id == id);
        }

        public void Save(T entity)
        {
            entities.Remove(GetById(entity.Id));
            entities.Add(entity);
        }

        public List<T> FindAll(Predicate<T> match)
        {
            return entities.FindAll(match);
        }

        public void Delete(T entity)
        {
            entities.Remove(entity);
        }
    }
}

namespace Fenlalio.CommonLibrary.Utils
{
    public static class CommonSettings
    {
        public static string ApplicationName { get; set; }
        public static string SystemCompanyCode { get; set; }
        public static string SystemUserCode { get; set; }
    }
}

namespace Fenlalio.CommonLibrary.Common
{
    public class ApplicationInfo
    {
        public string ClientApplicationName { get; set; }
        public DateTime ClientApplicationDateTime { get; set; }
    }

    public class SessionInfo
    {
        public string ResponsibleUser { get; set; }
        public string LoggedCompanyCode { get; set; }
    }
}

namespace Fenlalio.CommonLibrary.BusinessTransactions
{
    public class ProcessInfo
    {
    }
}

namespace Fenlalio.CommonLibrary.SOA
{
    public class RequestMessageInfo
    {
        public string ApplicationName { get; set; }
        public string CompanyCode { get; set; }
        public string UserCode { get; set; }
    }
}
