// Stand-in for the outside framework's script driver (…Dalvevik.Map.AutomationDriver). A script is
// a text file of lines: "alert <DialogResult>" and "dialog <DialogResult|true|false>" queue the
// answer to the next alert or dialog; any other line is "<Property.Path> [argument]", the ICommand
// reached from the view-model through that property path, executed with the argument. Blank lines
// and lines starting with # are skipped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Input;
using Intuit.Dalvevik.Map.UI;

namespace Intuit.Dalvevik.Map
{
    public class AutomationDriver
    {
        private readonly Queue<string> myLines = new Queue<string>();
        private readonly Queue<string> myAlertAnswers = new Queue<string>();
        private readonly Queue<string> myDialogAnswers = new Queue<string>();

        /// <summary>
        /// No file (null or empty name) means no script.
        /// </summary>
        public void LoadScriptFromFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(fileName))
            {
                string text = line.Trim();
                if (text.Length > 0 && !text.StartsWith("#"))
                {
                    myLines.Enqueue(text);
                }
            }
        }

        public bool HasCommand
        {
            get { return myLines.Count > 0; }
        }

        public bool IsExecutingCommand { get; private set; }

        /// <summary>
        /// Queues the answers that precede the next command and executes that command; throws when
        /// the command cannot be found.
        /// </summary>
        public void ExecuteCommand(object viewModel)
        {
            while (myLines.Count > 0)
            {
                string[] parts = myLines.Dequeue().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                string argument = parts.Length > 1 ? parts[1].Trim() : null;
                if (parts[0].Equals("alert", StringComparison.OrdinalIgnoreCase))
                {
                    myAlertAnswers.Enqueue(argument);
                    continue;
                }
                if (parts[0].Equals("dialog", StringComparison.OrdinalIgnoreCase))
                {
                    myDialogAnswers.Enqueue(argument);
                    continue;
                }
                ICommand command = Resolve(viewModel, parts[0]) as ICommand;
                if (command == null)
                {
                    throw new InvalidOperationException("The script names no command: " + parts[0]);
                }
                IsExecutingCommand = true;
                try
                {
                    command.Execute(argument);
                }
                finally
                {
                    IsExecutingCommand = false;
                }
                return;
            }
        }

        /// <summary>
        /// Answers the alert from the script when an answer is queued.
        /// </summary>
        public bool DoAlert(AlertEventArgs alert)
        {
            if (myAlertAnswers.Count == 0)
            {
                return false;
            }
            alert.Result = (DialogResult)Enum.Parse(typeof(DialogResult), myAlertAnswers.Dequeue(), true);
            return true;
        }

        /// <summary>
        /// The queued answer for the dialog (a DialogResult, or a bool for "true"/"false"); null when
        /// none is queued.
        /// </summary>
        public object DoDialog(IDialogPrompt dialog)
        {
            if (myDialogAnswers.Count == 0)
            {
                return null;
            }
            string answer = myDialogAnswers.Dequeue();
            bool flag;
            if (bool.TryParse(answer, out flag))
            {
                return flag;
            }
            return (DialogResult)Enum.Parse(typeof(DialogResult), answer, true);
        }

        private static object Resolve(object target, string path)
        {
            foreach (string name in path.Split('.'))
            {
                PropertyInfo property = target == null ? null : target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                target = property == null ? null : property.GetValue(target, null);
            }
            return target;
        }
    }
}
