using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Infrastructure
{
    /// <summary>
    /// The kinds of interview the engine runs.
    /// </summary>
    public enum InterviewTypes
    {
        Unspecified,
        PrimaryFederal,
        EasyStep,
        AmendedFederal,
        StateReturn,
        AmendedStateReturn,
        LocalReturn,
        AmendedLocalReturn,
        BusinessReturn,
        AmendedBusinessReturn,
        StateAmendment2Return,
        PrimaryStateAmendedReturn,
        StateAmendment1Return
    }

    /// <summary>
    /// The step-by-step interview as the engine side offers it.
    /// </summary>
    public interface IEasyStepInterop
    {
        /// <summary>
        /// True turns the engine's auto-save off.
        /// </summary>
        void AutoSave(bool disable);
    }

    public interface IEasyStepFlow
    {
    }

    public interface IHistory
    {
    }

    public interface ITopicListFilter
    {
    }

    public interface IEasyStepStatus
    {
    }

    public interface IBizCodeLookup
    {
    }

    public interface IUniqueSystemIDGenerator
    {
        /// <summary>
        /// The error code of the last generation; 0 when it worked.
        /// </summary>
        int ErrorCode { get; }
    }
}
