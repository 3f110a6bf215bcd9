/*
 * Keeps notes in one XML file in isolated storage. Each public call loads the whole document,
 * changes it in memory and writes all of it back, so nothing is held between calls. The other
 * calls need the file to exist, because load opens it with FileMode.Open, which throws when it is
 * missing; create makes an empty one. Notes are grouped by type, but a note is found by its TID
 * alone, in any group.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.IO.IsolatedStorage;

namespace MAIN.include
{
    /// <summary>
    /// 记录保存在独立存储的 /pridavia.xml 中: 根元素下是 TYPES (PID 为类型), 其下是 ID (TID; title, text, date)
    /// </summary>
    public class XMLFILE
    {
        XDocument load()
        {
            using (IsolatedStorageFile ourFile = IsolatedStorageFile.GetUserStoreForApplication())
            using (IsolatedStorageFileStream Stream = ourFile.OpenFile("/pridavia.xml", FileMode.Open))
            {
                return XDocument.Load(Stream);
            }
        }

        void save(XDocument xd)
        {
            // FileMode.Create truncates an existing file, so each save replaces the old content
            // entirely.
            using (IsolatedStorageFile ourFile = IsolatedStorageFile.GetUserStoreForApplication())
            using (IsolatedStorageFileStream Stream = ourFile.OpenFile("/pridavia.xml", FileMode.Create))
            {
                xd.Save(Stream);
            }
        }

        //找到该类型的 TYPES, 没有就新建
        XElement types(XDocument xd, string type)
        {
            XElement TYPES = xd.Root.Elements("TYPES").FirstOrDefault(t => (string)t.Attribute("PID") == type);
            if (TYPES == null)
            {
                TYPES = new XElement("TYPES", new XAttribute("PID", type));
                xd.Root.Add(TYPES);
            }
            return TYPES;
        }

        XElement row(XDocument xd, string TID)
        {
            // First throws InvalidOperationException when no note has this TID.
            return xd.Descendants("ID").First(ID => (string)ID.Attribute("TID") == TID);
        }

        /// <summary>
        /// 没有数据文件时新建一个空的
        /// </summary>
        public void create()
        {
            using (IsolatedStorageFile ourFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (ourFile.FileExists("/pridavia.xml")) return;
            }
            save(new XDocument(new XElement("NOTES")));
        }

        /// <summary>
        /// 新建记录, TID 按新建的顺序排列; date 为空时取当前时间
        /// </summary>
        public void add(string type, string title, string text, string date)
        {
            XDocument xd = load();
            long last = xd.Descendants("ID").Select(ID => (long)ID.Attribute("TID")).DefaultIfEmpty(0).Max();
            // Takes the current ticks, but at least one past the largest TID, so TIDs stay unique
            // and rising even for two notes made within one tick. D19 pads with zeros so that text
            // order matches number order; for example, 630000000000000005 becomes
            // 0630000000000000005.
            string TID = Math.Max(DateTime.Now.Ticks, last + 1).ToString("D19");
            if (date == "") date = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
            types(xd, type).Add(new XElement("ID", new XAttribute("TID", TID),
                new XElement("title", title), new XElement("text", text), new XElement("date", date)));
            save(xd);
        }

        public XElement getrow(string TID)
        {
            return row(load(), TID);
        }

        public void removeAtTID(string TID)
        {
            XDocument xd = load();
            row(xd, TID).Remove();
            save(xd);
        }

        public void replaceAtTID(string TID, string title, string text)
        {
            replaceAtTID(TID, title, text, null);
        }

        /// <summary>
        /// 修改记录; type 不为空时把记录移到该类型下
        /// </summary>
        public void replaceAtTID(string TID, string title, string text, string type)
        {
            XDocument xd = load();
            XElement ID = row(xd, TID);
            ID.SetElementValue("title", title);
            ID.SetElementValue("text", text);
            // Only null keeps the group. An empty string moves the note to a group whose PID is
            // empty, and re-adding always appends the note last in the group, even one it was
            // already in.
            if (type != null)
            {
                ID.Remove();
                types(xd, type).Add(ID);
            }
            save(xd);
        }
    }
}
