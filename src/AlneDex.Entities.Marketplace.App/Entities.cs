/*
 * Declares the entities that the delete flow reads and writes, and each Entity<T> subclass gets
 * its own static Repository from the base class.
 */
using Fenlalio.CommonLibrary.Entities.Common;

namespace AlneDex.Entities.Marketplace.App
{
    public class AsyncRequest : Entity<AsyncRequest>
    {
        public AsyncRequestStateEnum State { get; set; }
    }

    public enum AsyncRequestStateEnum
    {
        Pending,
        Processed
    }

    public class AnnualPurchasingPlan : Entity<AnnualPurchasingPlan>
    {
        public AnnualPurchasingPlanRelation AnnualPurchasingPlanRelation { get; set; }
    }

    public class AnnualPurchasingPlanRelation
    {
        public long Id { get; set; }
    }

    /// <summary>
    /// With no named members, Type values come from casting integers, as the example and the tests
    /// do.
    /// </summary>
    public enum TypeLOVEnum
    {
    }

    public class AnnualPurchasingPlanNA : Entity<AnnualPurchasingPlanNA>
    {
        public long AnnualRelationAPPId { get; set; }
        public long AnnualPurchasingPlanAPPId { get; set; }
        public TypeLOVEnum Type { get; set; }
    }
}
