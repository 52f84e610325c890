using System;
namespace Intuit.Dalvevik.Wte.Service.Entitlement
{

    /// <summary>
    /// Product Type Enum.
    /// </summary>
    public enum ProductType
    {

        /// <summary>
        /// tt_state
        /// </summary>
        tt_state,

        /// <summary>
        /// Audit defense.
        /// </summary>
        tt_audit_defense,
        
        /// <summary>
        /// Pro Review
        /// </summary>
        tt_pro_review,
        
        /// <summary>
        /// Upgrade
        /// </summary>
        tt_upgrade,
        
        /// <summary>
        /// Fed e file
        /// </summary>
        tt_fed_efile,
        
        /// <summary>
        /// State e file
        /// </summary>
        tt_state_efile,
        
        /// <summary>
        /// State ext.
        /// </summary>
        tt_state_efile_ext,
        
        /// <summary>
        /// trial CD only
        /// </summary>
        tt_trial,

        /// <summary>
        /// fed prep
        /// </summary>
        tt_fed_prep,

        /// <summary>
        /// state prep
        /// </summary>
        tt_state_prep,

        /// <summary>
        /// state prep ext.
        /// </summary>
        tt_state_prep_ext,

        /// <summary>
        /// free prep.
        /// </summary>
        tt_free_prep,

        /// <summary>
        /// refund transfer.
        /// </summary>
        tt_refund_transfer,

        /// <summary>
        /// fed rt prep
        /// </summary>
        tt_fed_rt_prep,

        /// <summary>
        /// state rt efile
        /// </summary>
        tt_state_rt_efile,

        /// <summary>
        /// Sate rt efile ext
        /// </summary>
        tt_state_rt_efile_ext
    }
}
