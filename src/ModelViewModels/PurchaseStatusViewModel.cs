using Plugin.InAppBilling.Abstractions;

namespace GALNOREL.ModelViewModels
{
    /// <summary>
    /// The saved purchase state of one product, kept by PurchaseStatusService with XmlSerializer.
    /// </summary>
    public class PurchaseStatusViewModel
    {
        public string ID { get; set; }
        public PurchaseState State { get; set; }
    }
}
