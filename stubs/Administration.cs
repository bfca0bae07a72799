// Stand-in for the Administration service's client: it writes a notification to the console instead of mailing it.
using System;
using Fenlalio.CommonLibrary.SOA;

namespace AlneDex.Services.Community.Contracts.Administration
{
    public class SendSystemNotificationRequestMessage
    {
        public SendSystemNotificationRequestMessage(RequestMessageInfo requestMessageInfo)
        {
        }

        public string MessageSubject { get; set; }
        public string MessageBody { get; set; }
    }

    public class AdministrationServiceClient : IDisposable
    {
        public void SendSystemNotification(SendSystemNotificationRequestMessage requestMessage)
        {
            Console.WriteLine(requestMessage.MessageSubject);
            Console.WriteLine(requestMessage.MessageBody);
        }

        public void Dispose()
        {
        }
    }
}
