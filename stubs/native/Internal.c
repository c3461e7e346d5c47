/* Stand-in for the iOS app binary's CheckURLScheme ("__Internal"), which asks whether an app
   handling the URL scheme (a UTF-8 C string) is installed. Answers as a device with no other app
   installed: 0 (false; .NET reads bool as a 4-byte int). Built into lib__Internal.so by Stubs.csproj. */
int CheckURLScheme(const char *url)
{
    (void)url;
    return 0;
}
