/*
 * Supplies the name and value pairs used for dropdown entries and the survey item model. A survey
 * item holds a question, its answer choices and the selected answer, which a command sets from the
 * chosen list entry. A parameter that is not a SimpleNameValue makes the selection null, and no
 * change notification is raised.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Intuit.Dalvevik.Map.Mediator;

namespace Intuit.Dalvevik.Wte.UseCase.HomeBase.ViewModel
{
    public class SimpleNameValue
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class SurveyItem
    {
        public string Question { get; set; }
        public string QuestionID { get; set; }
        public ObservableCollection<SimpleNameValue> Answers { get; set; }
        public SimpleNameValue SelectedAnswer { get; set; }
        private RelayCommand<object> mySelectedItemChangedCommand;
          
        public ICommand SelectedItemChangedCommand
        {
            get
            {
                if (mySelectedItemChangedCommand == null)
                {
                    mySelectedItemChangedCommand = new RelayCommand<object>(
                        o => ExecuteSelectedItemChanged(o));
                }
                return mySelectedItemChangedCommand;
            }
        }

        private void ExecuteSelectedItemChanged(object param)
        {
            SelectedAnswer = param as SimpleNameValue;
        }
    }
}
