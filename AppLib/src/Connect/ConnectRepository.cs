using System;
using System.Xml.Serialization;
using AppLib.Settings;

namespace AppLib.Connect
{
    /// <summary>
    /// The user name of the last login, kept in an XML file. The passwords are kept only in
    /// memory, for the next login of this run.
    /// </summary>
    public class ConnectRepository
    {
        private readonly string _path;

        public ConnectRepository(string path)
        {
            _path = path;
        }

        /// <summary>Raised after LoadFromFile.</summary>
        public event Action Loaded;

        public string Username { get; set; } = "";
        [XmlIgnore]
        public string Password { get; set; } = "";
        [XmlIgnore]
        public string UsbPassword { get; set; } = "";

        public void LoadFromFile()
        {
            var data = XmlFile.Load<Data>(_path);
            if (data != null)
                Username = data.Username;
            Loaded?.Invoke();
        }

        public void SaveToFile()
        {
            XmlFile.Save(_path, new Data { Username = Username });
        }

        public class Data
        {
            public string Username { get; set; }
        }
    }

    /// <summary>
    /// The server address of the last login, kept in an XML file; the host defaults to this
    /// machine, the port to LnMain's default port (0 here).
    /// </summary>
    public class ConnectTcpRepository
    {
        private readonly string _path;

        public ConnectTcpRepository(string path)
        {
            _path = path;
        }

        /// <summary>Raised after LoadFromFile.</summary>
        public event Action Loaded;

        public string Host { get; set; } = "localhost";
        public int Port { get; set; }

        public void LoadFromFile()
        {
            var data = XmlFile.Load<Data>(_path);
            if (data != null)
            {
                Host = data.Host;
                Port = data.Port;
            }
            Loaded?.Invoke();
        }

        public void SaveToFile()
        {
            XmlFile.Save(_path, new Data { Host = Host, Port = Port });
        }

        public class Data
        {
            public string Host { get; set; }
            public int Port { get; set; }
        }
    }
}
