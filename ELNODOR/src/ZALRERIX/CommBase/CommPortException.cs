/*
 * Exception for serial-port communication errors, where wrapping an inner exception gives a fixed
 * receive-thread message.
 */
using System;
using System.IO.Ports;
using System.Threading;

namespace ZALRERIX.CommBase
{
    public class CommPortException : ApplicationException
    {
        public CommPortException(string desc) : base(desc)
        {

        }

        public CommPortException(Exception e) : base("Receive Thread Exception", e)
        {

        }
    }
}
