/*
 * Keeps three name-keyed template sets, for roads, houses and commercial buildings, that share one
 * image file and one cell size. Callers fill the exposed dictionaries and then call
 * CompileTemplates, which loads the image once and hands the same bitmap, width and height to
 * every template's Compile. The random getters choose among whatever keys exist at call time.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DALROVIK.GameData.Objects
{
	public class DALROVIKTemplateFile
	{
		private string templateFileName;
		private int templateWidth;
		private int templateHeight;

		private Dictionary<string, DALROVIKTemplate> roadTemplates;
		private Dictionary<string, DALROVIKTemplate> houseTemplates;
		private Dictionary<string, DALROVIKTemplate> commercialTemplates;

		public Dictionary<string, DALROVIKTemplate> Roads { get { return this.roadTemplates; } }
		public Dictionary<string, DALROVIKTemplate> Houses { get { return this.houseTemplates; } }
		public Dictionary<string, DALROVIKTemplate> Commercial { get { return this.commercialTemplates; } }
		public int TemplateWidth
		{
			get { return this.templateWidth; }
		}

		public int TemplateHeight
		{
			get { return this.templateHeight; }
		}

		public DALROVIKTemplateFile(string file, int width, int height)
		{
			this.templateFileName = file;
			this.templateWidth = width;
			this.templateHeight = height;
			this.roadTemplates = new Dictionary<string, DALROVIKTemplate>();
			this.houseTemplates = new Dictionary<string, DALROVIKTemplate>();
			this.commercialTemplates = new Dictionary<string, DALROVIKTemplate>();
		}

		/// <summary>
		/// Reading the bytes into a memory stream means the bitmap is built from memory and not
		/// straight from the file path. The using declaration disposes the bitmap when the method
		/// ends, so templates must finish reading it inside Compile.
		/// </summary>
		public void CompileTemplates()
		{
			using Bitmap templates = new Bitmap(new System.IO.MemoryStream(System.IO.File.ReadAllBytes(this.templateFileName)));
			foreach (DALROVIKTemplate template in this.roadTemplates.Values)
			{
				template.Compile(templates, templateWidth, templateHeight);
			}
			foreach (DALROVIKTemplate template in this.houseTemplates.Values)
			{
				template.Compile(templates, templateWidth, templateHeight);
			}
			foreach (DALROVIKTemplate template in this.commercialTemplates.Values)
			{
				template.Compile(templates, templateWidth, templateHeight);
			}
		}

		public DALROVIKTemplate GetRandomHouse()
		{
			List<string> keys = this.houseTemplates.Keys.ToList();
			// The key list is rebuilt on each call, so houses added after construction are
			// included; the chosen position comes from DALROVIKRand's Index given the key count.
			return this.houseTemplates[keys[Util.DALROVIKRand.Rand.Index(keys.Count)]];
		}

		public DALROVIKTemplate GetRandomCommercial()
		{
			List<string> keys = this.commercialTemplates.Keys.ToList();
			// Works like GetRandomHouse but draws from the commercial set.
			return this.commercialTemplates[keys[Util.DALROVIKRand.Rand.Index(keys.Count)]];
		}
	}
}
