/*
 * Demonstrates a binding over a two-step property path. Observable raises PropertyChanged from
 * each setter, and Main binds Call.Channel.Title through Heading to console output. It then
 * changes the title, swaps the channel, clears the channel and unbinds.
 */
using System;
using System.ComponentModel;
using Dratavo.Bindings;

namespace Dratavo.Bindings.Example
{
    public abstract class Observable : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void Raise(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class Channel : Observable
    {
        private string _title;

        public string Title
        {
            get { return _title; }
            set { _title = value; Raise("Title"); }
        }
    }

    public class Call : Observable
    {
        private Channel _channel;

        public Channel Channel
        {
            get { return _channel; }
            set { _channel = value; Raise("Channel"); }
        }
    }

    public static class Program
    {
        private static string Heading(string title)
        {
            // A null title prints as "(nowhere)"; a path source yields null when an object along
            // the path, here Channel, is null.
            return "Now talking in: " + (title ?? "(nowhere)");
        }

        public static void Main()
        {
            var call = new Call { Channel = new Channel { Title = "Lobby" } };

            // A source over the two-part path Channel.Title, converted by a static method.
            var binding = BindingSource.Create(call, c => c.Channel.Title)
                .Convert(Heading)
                .Bind(text => Console.WriteLine(text));

            // The first change is to the end of the path, and the next two are to its middle
            // object.
            call.Channel.Title = "Raid night";
            call.Channel = new Channel { Title = "General" };
            call.Channel = null;

            binding.Unbind();
        }
    }
}
