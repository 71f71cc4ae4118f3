/*
 * Exposes the app's assembly version for display and a command that opens the configured
 * privacy-policy address through the device, both set up once in the constructor.
 */
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Reflection;
using Xamarin.Forms;

namespace GALNOREL.ViewModels
{
    public class AboutPageViewModel : BindableBase
    {
        private string _version;
        public string Version
        {
            get { return _version; }
            set { SetProperty(ref _version, value); }
        }
        
        public AboutPageViewModel()
        {
            InitializeValues();
            InitializeCommands();
        }
        
        private void InitializeValues()
        {
            // Parses the full name of the assembly that holds this class to read its version,
            // which ToString renders in four parts, e.g. 1.0.0.0.
            var assemblyName = new AssemblyName(this.GetType().GetTypeInfo().Assembly.FullName);
            Version = assemblyName.Version.ToString();
        }

        public DelegateCommand PrivacyPolicyCommand { get; protected set; }
        private void InitializeCommands()
        {
            PrivacyPolicyCommand = new DelegateCommand(() => 
            {
                OpenPrivacyPolicy();
            });
        }
        
        private void OpenPrivacyPolicy()
        {
            // The configured setting must be an absolute URI string, or the Uri constructor throws
            // before anything is opened.
            Device.OpenUri(new Uri(ConfigurationManager.AppSettings.PrivacyPolicyURL));
        }
    }
}
