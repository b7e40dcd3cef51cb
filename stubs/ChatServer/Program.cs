// Stands in for the chat server's start: serves chat on 127.0.0.1:10000 until stopped (Ctrl+C).
using System;
using System.Threading;

ChatServer.Server server = new ChatServer.Server();
server.Start();
Console.WriteLine("Chat server on 127.0.0.1:" + ChatServer.Server.Port);
Thread.Sleep(Timeout.Infinite);
