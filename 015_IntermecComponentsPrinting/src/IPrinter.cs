using System;
using System.Net;
using System.Net.Sockets;
using System.IO.Ports;
using Microsoft.Win32;

namespace Intermec.Components.Printing
{
    /// <summary>
    /// Interface used for the Printer object
    /// </summary>
    public interface IPrinter : IDisposable
    {
        /// <summary>
        /// Used to find out what the printers friendly name is.
        /// </summary>
        string Name
        { get; }
        /// <summary>
        /// Checks if the printer's language can be changed to support full Fingerprint
        /// </summary>
        /// <returns>true if the printer's language can be changed</returns>
        bool PrinterLanguageCanBeChanged
        { get; }
        /// <summary>
        /// Sets and gets the printer's language
        /// </summary>
        PrinterLanguage Language
        { get; set; }
        /// <summary>
        /// Used to get the device's address, either IP or Bluetooth
        /// </summary>
        string Address
        { get; }
        /// <summary>
        /// Returns the number of printed inches
        /// </summary>
        string PrintWidth
        { get; }
        /// <summary>
        /// Returns the printer's model
        /// </summary>
        PrinterModel Model
        { get; }
        /// <summary>
        /// Gets the COM port for Bluetooth or an IP version of the COM port for network
        /// </summary>
        string Port
        { get; }
        /// <summary>
        /// Checks if the printer is a Bluetooth printer.
        /// </summary>
        /// <returns>true if it is a Bluetooth printer</returns>
        bool IsBluetooth
        { get; }        
        /// <summary>
        /// Checks if the printer is a network printer.
        /// </summary>
        /// <returns>true if it is a network printer</returns>
        bool IsNetwork
        { get; }
        /// <summary>
        /// Checks if the printer's port is open.  If it is not open, the printer will open it and attempt to get printer information.
        /// </summary>
        /// <returns>true if it is open or is able to be opened</returns>
        bool IsOpen
        { get; }        
        /// <summary>
        /// Gets network information for the printer.
        /// </summary>
        IPEndPoint EndPoint
        { get; }
        /// <summary>
        /// Allows the developer to adjust the Bluetooth timeout for bi-directional commands.  
        /// </summary>
        int BluetoothTimeout
        { get; set; }
        /// <summary>
        /// Checks if the printer support Intermec Direct Protocol.
        /// </summary>
        /// <returns>true if it supports HCD</returns>
        bool Supports_HCD
        { get; }
        /// <summary>
        /// Forces the printer object to read all publicly availble values of the connected printer.
        /// </summary>
        void GetPrinterInfo();
        /// <summary> 
        /// Prints a text file to the printer.
        /// </summary>
        /// <param name="documentPathAndFileName">The file to print</param>
        /// <returns>a boolean - true if successful</returns>
        bool PrintDocument(string documentPathAndFileName);
        /// <summary>
        /// Allows you to print a line of text or some IPL or Fingerprint commands
        /// </summary>
        /// <param name="command">The command or text you wish to send the printer</param>
        void Print(string command);
        /// <summary>
        /// Allows you to print an array of strings of printable text or some IPL or Fingerprint commands
        /// </summary>
        /// <param name="commands">The string[] containing printable text or IPL or fingerprint commands</param>
        void Print(string[] commands);
        /// <summary>
        /// Allows you to send a query to the printer and get a bi-directional response.  The minimum timeout will be 400 ms.
        /// </summary>
        /// <param name="command">Command string to send the printer.</param>
        /// <returns>A string containing the response from the printer</returns>
        string QueryPrinter(string command);
        /// <summary>
        /// Allows you to send a query to the printer and get a bi-directional response.
        /// </summary>
        /// <param name="command">Command string to send the printer.</param>
        /// <param name="minTimeoutInMS">allows you to control the minimum wait time for the send and receive</param>
        /// <returns>A string containing the response from the printer</returns>
        string QueryPrinter(string command, int minTimeoutInMS);
        /// <summary>
        /// Allows you to send a command to the printer.
        /// </summary>
        /// <param name="command">Command string to send the printer.</param>
        void Execute(string command);
        /// <summary>
        /// Allows you to send commands to the printer.
        /// </summary>
        /// <param name="commands">Command strings to send the printer.</param>
        void Execute(string[] commands);
        /// <summary>
        /// Allows you to receive data back from the printer.
        /// </summary>
        /// <param name="buffer">The buffer for receiving the data</param>
        /// <returns>the number of bytes received</returns>
        int Receive(ref byte[] buffer);
        /// <summary>
        /// Allows you to send data to the printer
        /// </summary>
        /// <param name="buffer">The buffer for sending data to the printer</param>
        void Send(byte[] buffer);
    }
} // end Intermec.Components.Printing namespace
