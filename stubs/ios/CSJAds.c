/* Stand-in for the iOS native ad side that CSJiOSAdController reaches through
   DllImport("__Internal"): no ad SDK is here, so each call prints itself. Built into
   lib__Internal.so beside the assemblies. */
#include <stdio.h>

void InitAd(int adType, const char *appId, const char *adId)
{
    printf("iOS InitAd(%d, \"%s\", \"%s\")\n", adType, appId, adId);
    fflush(stdout);
}

void ShowInterstitialAd(void)
{
    printf("iOS ShowInterstitialAd()\n");
    fflush(stdout);
}

void ShowRewarded(void)
{
    printf("iOS ShowRewarded()\n");
    fflush(stdout);
}
