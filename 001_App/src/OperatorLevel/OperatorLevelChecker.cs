/*
 * Command-line tool that signs a user in to a Net2 server through OemClient and prints that user's
 * operator level. It expects user id, password, server address and port; with fewer than four
 * arguments it prints usage. Any exception, such as a non-numeric id or port, prints the usage
 * header and the exception message.
 */
using System;
using System.Collections.Generic;
using Paxton.Net2.OemClientLibrary;

namespace App.OperatorLevel
{
    class OperatorLevelChecker
    {
        static void Main(string[] args)
        {
            if (args.Length < 4)
            {
                Console.Out.WriteLine(App.Messages.MessageTable.UsageHeader());
                Console.Out.WriteLine(App.Messages.MessageTable.UsageDetails());
                return;
            }

            try
            {
                // The -1 is only a starting value and is replaced before anything is printed.
                int operatorLevel = -1;

                int userId = int.Parse(args[0]);
                string password = args[1];
                string serverAddress = args[2];
                int port = int.Parse(args[3]);

                Dictionary<string, int> userDetails;

                using (OemClient client = new OemClient(serverAddress, port))
                {
                    bool authenticated = client.AuthenticateUser(userId, password, out userDetails);

                    // A true result with null details still counts as failure; returning here
                    // leaves the using block, so the client is disposed.
                    if (userDetails == null || authenticated == false)
                    {
                        Console.Out.WriteLine(App.Messages.MessageTable.AuthenticationFailed());
                        return;
                    }

                    operatorLevel = client.GetOperatorLevel(userId);

                    // The level is passed as the single format argument to the message text.
                    Console.Out.WriteLine(string.Format(App.Messages.MessageTable.OperatorLevelFormat(), operatorLevel));
                }
            }
            catch (Exception ex)
            {
                Console.Out.WriteLine(App.Messages.MessageTable.UsageHeader());
                Console.Out.WriteLine(ex.Message);
                return;
            }
        }
    }
}
