// Stand-in for the outside framework's progress notice (…Dalvevik.Map.UI.ProgressEventArgs).
using System;

namespace Intuit.Dalvevik.Map.UI
{
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs()
            : this(string.Empty, "Working...")
        {
        }

        public ProgressEventArgs(string id, string prompt)
        {
            Id = id;
            Prompt = prompt;
        }

        public ProgressEventArgs(string id, string prompt, bool useTransition)
            : this(id, prompt)
        {
            UseTransition = useTransition;
        }

        public ProgressEventArgs(string id, string prompt, int currentIncrement, int totalIncrement)
            : this(id, prompt)
        {
            CurrentIncrement = currentIncrement;
            TotalIncrement = totalIncrement;
        }

        /// <summary>
        /// Names the operation; later notices with the same id update or end its indicator.
        /// </summary>
        public string Id { get; set; }
        public string Prompt { get; set; }
        public int CurrentIncrement { get; set; }

        /// <summary>
        /// 0 when the operation's length is not known.
        /// </summary>
        public int TotalIncrement { get; set; }
        public bool CanCancel { get; set; }

        /// <summary>
        /// The indicator fades in instead of appearing at once.
        /// </summary>
        public bool UseTransition { get; set; }
        public bool Complete { get; set; }
    }
}
