/*
 * Mirrors the four web-service connection settings as bindable properties: the constructor loads
 * each one from ConfigurationManager.AppSettings, and every later change made through a setter is
 * written straight back to that setting.
 */
using Prism.Mvvm;

namespace GALNOREL.ViewModels
{
    public class DevPageViewModel : BindableBase
    {
        #region -- Public Properties --
        private string _webServiceProtocol;
        public string WebServiceProtocol
        {
            get { return _webServiceProtocol; }
            set
            {
                // SetProperty returns true only when the value differs from the field, so the
                // setting is written only on a real change.
                if (SetProperty(ref _webServiceProtocol, value))
                {
                    ConfigurationManager.AppSettings.WebServiceProtocol = value;
                }
            }
        }

        private string _webServiceHost;
        public string WebServiceHost
        {
            get { return _webServiceHost; }
            set
            {
                if (SetProperty(ref _webServiceHost, value))
                {
                    ConfigurationManager.AppSettings.WebServiceHost = value;
                }
            }
        }

        private int _webServicePort;
        public int WebServicePort
        {
            get { return _webServicePort; }
            set
            {
                if (SetProperty(ref _webServicePort, value))
                {
                    ConfigurationManager.AppSettings.WebServicePort = value;
                }
            }
        }

        private string _webServiceRelativeUrl;
        public string WebServiceRelativeUrl
        {
            get { return _webServiceRelativeUrl; }
            set
            {
                if (SetProperty(ref _webServiceRelativeUrl, value))
                {
                    ConfigurationManager.AppSettings.WebServiceRelativeUrl = value;
                }
            }
        }
        #endregion
        
        #region -- Constructors --
        public DevPageViewModel()
        {
            // Going through the setters, each loaded value that differs from the field's default
            // is stored, notified and written back unchanged to the same setting; a null string or
            // a port of 0 matches the default, so SetProperty returns false and nothing is
            // written.
            WebServiceProtocol = ConfigurationManager.AppSettings.WebServiceProtocol;
            WebServiceHost = ConfigurationManager.AppSettings.WebServiceHost;
            WebServicePort = ConfigurationManager.AppSettings.WebServicePort;
            WebServiceRelativeUrl = ConfigurationManager.AppSettings.WebServiceRelativeUrl;
        }
        #endregion
    }
}
