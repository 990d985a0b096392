using System.Collections.Generic;
using System.IO;
using App.AccessControl;
using DotLiquid;

namespace Net2WebServer
{
    /// <summary>Renders the Liquid templates of the HTML folder, each parsed once.</summary>
    public sealed class E
    {
        private static readonly E instance = new E();

        private readonly Dictionary<string, Template> templates = new Dictionary<string, Template>();

        public static E A()
        {
            return instance;
        }

        /// <summary>The template rendered with the model's properties as its variables.</summary>
        public string A(string name, object model)
        {
            return Render(name, Hash.FromAnonymousObject(model, true));
        }

        public string e(string name)
        {
            return Render(name, new Hash());
        }

        private string Render(string name, Hash values)
        {
            Template template;
            lock (templates)
            {
                if (!templates.TryGetValue(name, out template))
                {
                    template = Template.Parse(File.ReadAllText(Path.Combine(ServerSettings.GetInstance().GetHtmlPath(), name)));
                    templates[name] = template;
                }
            }
            lock (template)
            {
                return template.Render(values);
            }
        }
    }
}
