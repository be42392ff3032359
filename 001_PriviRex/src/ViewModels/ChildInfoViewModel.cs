/*
 * Holds the child's details and queue data for one request, as ValidatableObject fields plus one
 * ObservableObject for the request number. The constructor sets each text field to "-" and each
 * numeric field to 0, so bound views have a value before any data is loaded. RequestNumber is
 * created with no starting value.
 */
using PriviRex.Basics;
using PriviRex.Validation;

namespace PriviRex.ViewModels
{
    public class ChildInfoViewModel
    {
        public ValidatableObject<string> Xin { get; set; }
        
        public ValidatableObject<string> Name { get; set; }

        public ValidatableObject<string> BirthDate { get; set; }

        public ValidatableObject<string> Address { get; set; }

        public ValidatableObject<string> PrivilageType { get; set; }

        public ValidatableObject<int> ActualQueueNumber { get; set; }

        public ValidatableObject<int> PrivilageQueueNumber { get; set; }

        public ValidatableObject<long> RequestId { get; set; }

        public ObservableObject<string> RequestNumber { get; set; }

        public ChildInfoViewModel()
        {
            Name = new ValidatableObject<string>("-");
            Xin = new ValidatableObject<string>("-");
            BirthDate = new ValidatableObject<string>("-");
            RequestId = new ValidatableObject<long>(0);
            RequestNumber = new ObservableObject<string>();
            Address = new ValidatableObject<string>("-");
            ActualQueueNumber = new ValidatableObject<int>(0);
            PrivilageQueueNumber = new ValidatableObject<int>(0);
            PrivilageType = new ValidatableObject<string>("-");
        }
    }
}
