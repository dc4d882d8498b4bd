/*
 * Tracks one permission point's settled value along with an optional proposed value.
 * ProposedOrFinalValue returns the proposed value while one is pending, and the final value
 * otherwise.
 */
namespace WelreTia
{
    public class PermissionPointValue
    {
        private PermissionPoint _point;

        private ProposedData<int> _value;

        private int _finalValue;

        public PermissionPointValue(PermissionPoint point)
        {
            _point = point;
        }

        public PermissionPoint PermissionPoint
        {
            get { return _point; }
        }

        public ProposedData<int> Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public int FinalValue
        {
            get { return _finalValue; }
            set { _finalValue = value; }
        }

        public int ProposedOrFinalValue
        {
            get
            {
                if (Value != null && Value.HasProposedValue)
                {
                    return Value.ProposedValue;
                }
                return _finalValue;
            }
        }

        public void SetProposedValueSafely(int proposedVal)
        {
            // The write is skipped when the effective value already equals proposedVal; otherwise
            // the holder is created on first use with -1. Example: FinalValue 3 and no holder:
            // passing 3 does nothing, while passing 5 creates the holder and stores 5 as its
            // proposed value.
            if (ProposedOrFinalValue == proposedVal)
                return;

            if (Value == null)
                Value = new ProposedData<int>(-1);
            Value.ProposedValue = proposedVal;
        }
    }
}
