using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Defines a object that provides the response information for a specific ad show attempt and
    /// its origin.
    /// </summary>
    public class ResponseInfo
    {
        // GoogleMobileAds.Common.IResponseInfoClient instance.
        private IResponseInfoClient client;

        public ResponseInfo(IResponseInfoClient client)
        {
            this.client = client;
        }

        /// <summary>
        /// Returns the mediation adapter's class name of the ad network that served the ad. This
        /// value has the same format as the adapter class name found on the mediation tab of the
        /// AdMob dashboard.
        /// </summary>
        /// <returns>The mediation adapter's class name of the ad network that served the ad.
        /// </returns>
        public string GetMediationAdapterClassName()
        {
            return client.GetMediationAdapterClassName();
        }

        /// <summary>
        /// Returns the identifier corresponding to a specific ad request. Useful for debugging
        /// purposes.
        /// </summary>
        /// <returns>Response ID.</returns>
        public string GetResponseId()
        {
            return client.GetResponseId();
        }

        /// <summary>
        /// Returns a string representation of the objects of this class.
        /// </summary>
        /// <returns>A string representation of the objects of this class.</returns>
        public override string ToString()
        {
            return client.ToString();
        }
    }
}
