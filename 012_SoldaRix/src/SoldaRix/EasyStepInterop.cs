/*
 * Bridges the managed interview layer to native interview code as a lazily created single
 * instance. It translates managed interview kinds into the native interview type enum. It also
 * forwards the autosave switch to a native product-model parameter as an integer. Disposing clears
 * the static instance, so a later Instance call builds a new one.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

using Intuit.Dalvevik.Wte.Service.Infrastructure;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Intuit.Dalvevik.Wte.Service.Reporter;
using Intuit.Dalvevik.Wte.Service.Authentication;

namespace SoldaRix
{
    public class EasyStepInterop : IEasyStepInterop, IDisposable
    {
        private static EasyStepInterop myInstance = null;
        private IEasyStepFlow myEasyStepFlow = null;

        private IHistory myHistory = null;
        private ITopicListFilter myTopicListFilter = null;
        private IEasyStepStatus myEasyStepStatus = null;

        public static EasyStepInterop Instance()
        {
            if (null == myInstance)
            {
                myInstance = new EasyStepInterop();
            }
            return myInstance;
        }

        /// <summary>
        /// Maps each managed interview kind to its native counterpart with a switch. The result
        /// starts as the unset value, so Unspecified and any kind without a case come back unset.
        /// </summary>
        public zinInterviewItemManager.InterviewType_t ConvertInterviewType(InterviewTypes interviewType)
        {
            zinInterviewItemManager.InterviewType_t cppInterviewType = zinInterviewItemManager.InterviewType_t.INTERVIEWTYPE_UNSET;

            switch (interviewType)
            {
                case InterviewTypes.Unspecified:
                    cppInterviewType = zinInterviewItemManager.InterviewType_t.INTERVIEWTYPE_UNSET;
                    break;
                // PrimaryFederal and EasyStep fall through to the same native primary federal
                // type, so two managed kinds share one native value and the mapping cannot be
                // reversed uniquely.
                case InterviewTypes.PrimaryFederal:
                case InterviewTypes.EasyStep:
                    cppInterviewType = zinInterviewItemManager.InterviewType_t.INTERVIEWTYPE_PRIMARY_FED;
                    break;
                case InterviewTypes.AmendedFederal:
                    cppInterviewType = zinInterviewItemManager.InterviewType_t.INTERVIEWTYPE_AMENDED_FED;
                    break;
                case InterviewTypes.StateReturn:
                    cppInterviewType = zinInterviewItemManager.InterviewType_t.INTERVIEWTYPE_PRIMARY_STATE;
                    break;
                case InterviewTypes.AmendedStateReturn:
                    cppInterviewType = zinInterviewItemManager.InterviewType_t.INTERVIEWTYPE_AMENDED_STATE;
                    break;
                case InterviewTypes.LocalReturn:
                    cppInterviewType = zinInterviewItemManager.InterviewType_t.INTERVIEWTYPE_PRIMARY_LOCAL;
                    break;
                case InterviewTypes.AmendedLocalReturn:
                    cppInterviewType = zinInterviewItemManager.InterviewType_t.INTERVIEWTYPE_AMENDED_LOCAL;
                    break;
                case InterviewTypes.BusinessReturn:
                    cppInterviewType = zinInterviewItemManager.InterviewType_t.INTERVIEWTYPE_BUSINESS;
                    break;
                case InterviewTypes.AmendedBusinessReturn:
                    cppInterviewType = zinInterviewItemManager.InterviewType_t.INTERVIEWTYPE_AMENDED_BUSINESS;
                    break;
                // The two numbered state amendments map by their number to AMEND2 and AMEND1.
                // PrimaryStateAmendedReturn has a native value of its own.
                case InterviewTypes.StateAmendment2Return:
                    cppInterviewType = zinInterviewItemManager.InterviewType_t.INTERVIEWTYPE_STATE_AMEND2;
                    break;
                case InterviewTypes.PrimaryStateAmendedReturn:
                    cppInterviewType = zinInterviewItemManager.InterviewType_t.INTERVIEWTYPE_PRIMARY_AMENDED_STATE;
                    break;
                case InterviewTypes.StateAmendment1Return:
                    cppInterviewType = zinInterviewItemManager.InterviewType_t.INTERVIEWTYPE_STATE_AMEND1;
                    break;
            }

            return cppInterviewType;
        }

        public virtual void AutoSave([MarshalAs(UnmanagedType.U1)] bool disable)
        {
            // The native setter takes an integer flag, so true (autosave disabled) becomes 1 and
            // false becomes 0.
            int pVariable = disable ? 1 : 0;
            TTXDocData_JETC.SetParameter_ProductModel_autoSaveDisabled(pVariable);
        }

        /// <summary>
        /// Private, so Instance is the only way to obtain the object.
        /// </summary>
        private EasyStepInterop()
        {
            myEasyStepFlow = null;
        }

        /// <summary>
        /// Called with true from the public Dispose. Either flag value clears the static reference,
        /// so the next Instance call constructs a new object.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected unsafe virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if ( ! disposing)
            {
                myInstance = null;
            }
            else
            {
                myInstance = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
