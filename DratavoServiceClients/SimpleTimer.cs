/*
 * Times a block of work: the stopwatch starts when the instance is created, and Dispose logs the
 * name, phase and elapsed milliseconds, so a using block reports its own duration.
 */
using System;
using System.Diagnostics;

namespace Dratavo.ServiceClients
{
    public
    class SimpleTimer
        : IDisposable
    {
        private
        readonly string _name;

        private
        readonly string _phase;

        private
        readonly Stopwatch _stopwatch = Stopwatch.StartNew();

        public
        SimpleTimer
        ( string name, string phase )
        {
            _name = name;
            _phase = phase;
        }

        public
        void
        Dispose
        ()
        {
            ServicesConfiguration.LogInfo( $"{_name} {_phase}: {_stopwatch.ElapsedMilliseconds} ms" );
        }
    }
}
