namespace PrilaTec.ViewModel
{
    /// <summary>
    /// The renewal orders. Orders are billing, which no controller here calls.
    /// </summary>
    public class Device_OrderManagerViewModel : ItemableViewModel
    {
        public Device_OrderManagerViewModel()
        {
            Name = "订单管理";
        }
    }
}
