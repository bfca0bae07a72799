/*
 * Deletes every AnnualPurchasingPlanNA whose relation id, plan id and type all equal the query
 * parameters in Input, and puts the number found in Output. A caller sets Input, calls Execute and
 * then reads Output. The constructor keeps none of its arguments, and Dispose does nothing.
 */
using System;
using System.Collections.Generic;
using Fenlalio.CommonLibrary.BusinessTransactions;
using Fenlalio.CommonLibrary.Common;

namespace AlneDex.Entities.Marketplace.App.BusinessTransactions
{
    public class AnnualPurchasingPlanNADeleteAllBusinessTransaction : IDisposable
    {
        public AnnualPurchasingPlanNADeleteAllBusinessTransaction(ApplicationInfo applicationInfo, SessionInfo sessionInfo, ProcessInfo processInfo)
        {
        }

        public AnnualPurchasingPlanNADeleteAllBusinessTransactionInput Input { get; set; }
        public AnnualPurchasingPlanNADeleteAllBusinessTransactionOutput Output { get; set; }

        public void Execute()
        {
            // Input and its QueryParameters must be set before Execute. A null Input throws here,
            // but null QueryParameters throw only when the filter reaches a stored acquisition, so
            // an empty repository lets them through.
            AnnualPurchasingPlanNADeleteAllQueryParameters queryParameters = Input.QueryParameters;
            List<AnnualPurchasingPlanNA> acquisitions = AnnualPurchasingPlanNA.Repository.FindAll(acquisition =>
                acquisition.AnnualRelationAPPId == queryParameters.AnnualRelationAPPId
                && acquisition.AnnualPurchasingPlanAPPId == queryParameters.AnnualPurchasingPlanAPPId
                && acquisition.Type == queryParameters.Type);
            acquisitions.ForEach(AnnualPurchasingPlanNA.Repository.Delete);
            // The count is of the matches found. For example, the query (1, 1, type 1) over the
            // acquisitions (1, 1, 1), (1, 1, 2) and (2, 2, 1) deletes only the first and gives 1,
            // and no match gives 0, not null.
            Output = new AnnualPurchasingPlanNADeleteAllBusinessTransactionOutput { QueryResult = acquisitions.Count };
        }

        public void Dispose()
        {
        }
    }

    public class AnnualPurchasingPlanNADeleteAllBusinessTransactionInput
    {
        public AnnualPurchasingPlanNADeleteAllQueryParameters QueryParameters { get; set; }
    }

    public class AnnualPurchasingPlanNADeleteAllQueryParameters
    {
        public long AnnualRelationAPPId { get; set; }
        public long AnnualPurchasingPlanAPPId { get; set; }
        public TypeLOVEnum Type { get; set; }
    }

    public class AnnualPurchasingPlanNADeleteAllBusinessTransactionOutput
    {
        public int? QueryResult { get; set; }
    }
}
