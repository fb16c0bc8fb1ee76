/*
 * Decides whether an address string belongs to another machine by comparing it with the unicast
 * addresses of this machine's network interfaces, which are re-read at most every 30 seconds under
 * a lock.
 */
using System.Net;
using System.Net.NetworkInformation;

namespace Licensing;

internal static class LocalAddressGuard
{
    private static readonly object Gate = new();
    private static readonly HashSet<IPAddress> Addresses = [];
    private static DateTime checkedAt = DateTime.MinValue;

    internal static bool IsRemoteAddress(string address)
    {
        // Unparsable input counts as not remote.
        if (!IPAddress.TryParse(address, out var parsed)) return false;
        if (parsed.IsIPv4MappedToIPv6) parsed = parsed.MapToIPv4();
        // Loopback and unspecified addresses count as local without enumerating interfaces.
        if (IPAddress.IsLoopback(parsed) || parsed.Equals(IPAddress.Any) || parsed.Equals(IPAddress.IPv6Any)) return false;
        lock (Gate)
        {
            // checkedAt starts at MinValue, so the first call always enumerates.
            if (DateTime.UtcNow - checkedAt > TimeSpan.FromSeconds(30))
            {
                try
                {
                    var current = new HashSet<IPAddress>();
                    foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
                        foreach (var unicast in nic.GetIPProperties().UnicastAddresses)
                            current.Add(unicast.Address.IsIPv4MappedToIPv6 ? unicast.Address.MapToIPv4() : unicast.Address);
                    // The set is replaced only after enumeration finished, so a failure leaves the
                    // previous addresses intact.
                    Addresses.Clear();
                    Addresses.UnionWith(current);
                }
                catch (NetworkInformationException) { /* keep addresses known from an earlier enumeration */ }
                // The timestamp advances even after a failure, so a failing enumeration is not
                // retried for 30 seconds.
                checkedAt = DateTime.UtcNow;
            }
            return !Addresses.Contains(parsed);
        }
    }
}
