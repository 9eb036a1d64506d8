// Does the till's part once it has loaded the plug-in: creates it, keeps it until a line is read
// or input ends, then disposes it.
using System;
using Plugin;

using (new EntryPoint())
{
    Console.ReadLine();
}
