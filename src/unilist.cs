using System.IO;

namespace DV4MF2
{
    // one entry of a downloaded list
    class unilist
    {
        public string id;
        public string call;
        public string name;
        public string port;
        public string ip;

        public unilist()
        {
        }

        public unilist(string id, string call, string name, string port, string ip)
        {
            this.id = id;
            this.call = call;
            this.name = name;
            this.port = port;
            this.ip = ip;
        }

        // writes the entry to the cache file, one field a line
        public void Save(StreamWriter sw)
        {
            sw.WriteLine(id);
            sw.WriteLine(call);
            sw.WriteLine(name);
            sw.WriteLine(port);
            sw.WriteLine(ip);
        }

        // reads back what Save wrote
        public void Read(StreamReader sr)
        {
            id = sr.ReadLine();
            call = sr.ReadLine();
            name = sr.ReadLine();
            port = sr.ReadLine();
            ip = sr.ReadLine();
        }
    }
}
