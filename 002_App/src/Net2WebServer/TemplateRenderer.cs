/*
 * Turns a template file name and a model into rendered text through one shared instance. The first
 * request for a name reads and parses that file from the configured HTML folder and keeps the
 * result in the dictionary, and later requests reuse it.
 */
using System.Collections.Generic;
using System.IO;
using App.AccessControl;
using DotLiquid;

namespace Net2WebServer
{
    /// <summary>Renders the Liquid templates of the HTML folder, each parsed once.</summary>
    public sealed class TemplateRenderer
    {
        private static readonly TemplateRenderer instance = new TemplateRenderer();

        private readonly Dictionary<string, Template> templates = new Dictionary<string, Template>();

        public static TemplateRenderer GetInstance()
        {
            return instance;
        }

        /// <summary>The template rendered with the model's properties as its variables.</summary>
        public string Render(string name, object model)
        {
            return RenderValues(name, Hash.FromAnonymousObject(model, true));
        }

        public string Render(string name)
        {
            return RenderValues(name, new Hash());
        }

        private string RenderValues(string name, Hash values)
        {
            Template template;
            lock (templates)
            {
                if (!templates.TryGetValue(name, out template))
                {
                    // If the file is missing, ReadAllText throws before anything is stored, so the
                    // next request for that name tries to load it again.
                    template = Template.Parse(File.ReadAllText(Path.Combine(ServerSettings.GetInstance().GetHtmlPath(), name)));
                    templates[name] = template;
                }
            }
            // Each parsed template has its own lock, so one template is never rendered by two
            // threads at once, while different templates can render in parallel.
            lock (template)
            {
                return template.Render(values);
            }
        }
    }
}
