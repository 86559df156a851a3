using System;
using System.ComponentModel;
using Dratavo.Bindings;

namespace Dratavo.Bindings.Example
{
    public class Channel : INotifyPropertyChanged
    {
        private string _title;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Title"));
            }
        }
    }

    public class Call : INotifyPropertyChanged
    {
        private Channel _channel;

        public event PropertyChangedEventHandler PropertyChanged;

        public Channel Channel
        {
            get { return _channel; }
            set
            {
                _channel = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Channel"));
            }
        }
    }

    public static class Program
    {
        private static string Heading(string title)
        {
            return "Now talking in: " + (title ?? "(nowhere)");
        }

        public static void Main()
        {
            var call = new Call { Channel = new Channel { Title = "Lobby" } };

            // A source over the two-part path Channel.Title, converted by a static method.
            var binding = BindingSource.Create(call, c => c.Channel.Title)
                .Convert(Heading)
                .Bind(text => Console.WriteLine(text));

            call.Channel.Title = "Raid night";
            call.Channel = new Channel { Title = "General" };
            call.Channel = null;

            binding.Unbind();
        }
    }
}
