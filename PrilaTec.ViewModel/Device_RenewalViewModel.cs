namespace PrilaTec.ViewModel
{
    /// <summary>
    /// Renewal of a box's service. Renewal is billing, which no controller here calls.
    /// </summary>
    public class Device_RenewalViewModel : ItemableViewModel
    {
        public Device_RenewalViewModel()
        {
            Name = "设备续费";
        }
    }
}
