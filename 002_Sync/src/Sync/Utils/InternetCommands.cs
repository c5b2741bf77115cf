/*
 * Checks network reachability by pinging Config.PingHost. ConnectionState sends one ping, and any
 * exception it raises becomes false. ConnectedToInternet works like a traceroute: it raises the
 * TTL from 1 to 30 and returns true at the first hop whose reply address IsRoutableAddress does
 * not place in a private range.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Sync.AppServices.Configs;

namespace Sync.Utils
{
    public class InternetCommands
    {
        public static bool ConnectionState()
        {
            try
            {
                Ping ping = new Ping();

                PingReply reply = ping.Send(Config.PingHost);
                if (reply.Status == IPStatus.Success)
                {
                    return true;

                }

            }
            catch (Exception ex)
            {
            }

            return false;

        }

        public static bool ConnectedToInternet()
        {
         

            for (int i = 1; i <= 30; i++)
            {
                Ping p = new Ping();
                // A TTL of i makes the hop at distance i answer with TtlExpired, which reveals
                // that hop's address.
                PingOptions opt = new PingOptions(i, true);
                byte[] buf = new byte[32];
                PingReply reply = null;
                try
                {
                    // Each probe waits up to 10 seconds and carries a 32-byte zeroed payload.
                    reply = p.Send(Config.PingHost, 10000, buf, opt);
                }
                catch(PingException ex)
                {
                    return false; // PingException
                }

                // Any other status, such as TimedOut, ends the whole check with false, even if
                // later hops could have answered.
                if (reply.Status != IPStatus.TtlExpired && reply.Status != IPStatus.Success)
                    return false;

                // Verifica se o endereço retornado é roteável
                if (IsRoutableAddress(reply.Address))
                    return true;
            }

            // Reached when all 30 hops answered from private addresses.
            return false; // Falha
        }

        /// <summary>
        /// IPv6 counts as routable unless it is link-local or site-local. For IPv4, only the three
        /// private ranges below return false.
        /// </summary>
        private static bool IsRoutableAddress(IPAddress addr)
        {
            try
            {
                if (addr == null) return false; // PingEndereçoNulo

                // Endereços IPv6 link-local (fe80::/10) e site-local (fec0::/10) são não roteáveis
                if (addr.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
                    return !addr.IsIPv6LinkLocal && !addr.IsIPv6SiteLocal;

                // IPv4: verifica se pertence a uma faixa privada
                byte[] bytes = addr.GetAddressBytes();
                if (bytes[0] == 10) return false; // 10.0.0.0/8
                // Example: 172.20.x.x has a second byte of 20, inside 16..31, so it is private.
                // 172.32.x.x falls outside that range and counts as routable.
                if (bytes[0] == 172 && bytes[1] >= 16 && bytes[1] <= 31) return false; // 172.16.0.0/12
                if (bytes[0] == 192 && bytes[1] == 168) return false; // 192.168.0.0/16

                // Não é rede privada => roteável
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
