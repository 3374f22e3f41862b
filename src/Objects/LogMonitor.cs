/*
 * Provides a static Log entry point that takes the calling type, a message text and its
 * parameters.
 */
using System;


namespace Rozhlas.Objects
{
    public class LogMonitor
    {
        readonly private static object m_lock = new object();
        readonly private static DateTime m_lastWrite = DateTime.MinValue;

        public static void Log(Type obj,string data, params object[] par)
        {

        }
    }
}
