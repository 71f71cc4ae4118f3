/*
 * Checks an in-app purchase by posting its platform, signed data, signature, product id and
 * transaction id as JSON to a configured web-service endpoint and reading a boolean back. The
 * billing plugin calls VerifyPurchase, which forwards to Verify. If the call returns no stream,
 * the purchase counts as not verified.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Plugin.InAppBilling.Abstractions;
using GALNOREL.Interfaces;
using Xamarin.Forms;

namespace GALNOREL.Services
{
    public class VerifyService : IInAppBillingVerifyPurchase
    {
        private readonly IRestService _restService;

        public VerifyService(IRestService restService)
        {
            _restService = restService;
        }

        /// <summary>
        /// Verify a purchase receipt or signature with the web service.
        /// </summary>
        /// <param name="signedData">Signed data from the purchase</param>
        /// <param name="signature">Signature of the purchase</param>
        /// <param name="productId">Product id of the transaction</param>
        /// <param name="transactionId">Transaction id of the transaction</param>
        public Task<bool> VerifyPurchase(string signedData, string signature, string productId = null, string transactionId = null)
        {
            return Verify(signedData, signature, productId, transactionId);
        }

        private async Task<bool> Verify(string signedData, string signature, string productId, string transactionId)
        {
            bool verified = false;

            var stream = new MemoryStream();

            // productId and transactionId default to null, and the JSON then carries them as null
            // values under their keys.
            var dataDictionary = new Dictionary<string, string>()
            {
                { "runtimePlatform", Device.RuntimePlatform },
                { "signedData", signedData },
                { "signature", signature },
                { "productId", productId },
                { "transactionId", transactionId }
            };

            var json = JsonConvert.SerializeObject(dataDictionary);

            StreamWriter writer = new StreamWriter(stream);
            writer.Write(json);
            // Flush pushes the buffered JSON into the memory stream; without it the posted stream
            // could be empty or partial.
            writer.Flush();

            // Rewinds so the REST call reads the JSON from its start rather than from the end left
            // by the writer.
            stream.Position = 0;

            // This source is never cancelled in this method, so the post runs until it ends by
            // itself.
            var cancelation = new CancellationTokenSource();

            // The target URL comes from configured protocol, host and port, with the verify path
            // appended to the relative URL.
            var postResult = await _restService.JSonPostCall(ConfigurationManager.AppSettings.WebServiceProtocol, ConfigurationManager.AppSettings.WebServiceHost, ConfigurationManager.AppSettings.WebServicePort, ConfigurationManager.AppSettings.WebServiceRelativeUrl + ConfigurationManager.AppSettings.WebServiceVerify, stream, cancelation.Token, null, true);

            if (postResult != null)
            {
                StreamReader reader = new StreamReader(postResult);
                // Lowercasing turns a reply of True or False into the JSON literals true or false,
                // so True becomes true and verifies the purchase.
                verified = JsonConvert.DeserializeObject<bool>(reader.ReadToEnd().ToLower());
            }

            return verified;
        }
    }
}
