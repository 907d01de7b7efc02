using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using Welretix.ElementData;
using Welretix.ElementData.Interfaces;
using TallComponents.PDF;
using TallComponents.PDF.Shapes;

namespace Welretix
{
	class AutoScaleFinder
	{
		private Page m_Page;
		private IScaleSettings m_scale;

		public AutoScaleFinder(Page page, IScaleSettings scale)
		{
			m_Page = page;
			m_scale = scale;
		}

		public void Execute()
		{
			PaperSize paperSize = FindPaperSize();
			if (paperSize != null)
			{
				List<string> linesOnPage = GetTextOnPage();
				Dictionary<string, double> scales = FindPossibleScales(linesOnPage);
				foreach (KeyValuePair<string, double> kvp in scales)
				{
					if (String.Compare(kvp.Key, paperSize.Name, true) == 0)
					{
						m_scale.SetPageScale(kvp.Value);
						break;
					}
				}
			}
		}

		/// <returns>null if could not find anything, else the size</returns>
		private PaperSize FindPaperSize()
		{
			TallComponents.PDF.Rectangle mediaBox = m_Page.MediaBox;
			if (mediaBox != null)
			{
				double width = mediaBox.Width / 72; // Width in Ins
				double height = mediaBox.Height / 72;
				return PaperSizes.FindBySize(width, height);
			}
			return null;
		}

		private Dictionary<string, double> FindPossibleScales(List<string> textOnPage)
		{
			StringBuilder sb = new StringBuilder();
			foreach (string s in textOnPage) 
			{
				sb.Append( s );
			}
			string[] words = sb.ToString().ToLower().Split(' ', '\t', '\n');
			
			return FindScalesInWords(words);
		}

		private Dictionary<string, double> FindScalesInWords(string[] words)
		{
			List<double> scalesNoSize = new List<double>();
			Dictionary<string, double> scalesFound = new Dictionary<string, double>();
			for ( int i = 0; i < words.Length; i++ )
			{
				if ( words[i].StartsWith("1:") )
				{
					double scale = 0;
					if ( double.TryParse( words[i].Substring(2), out scale ) )
					{
						string sSize = FindNearbyPaperSize(words, i);
						if (!String.IsNullOrEmpty( sSize) )
						{
							if (!scalesFound.ContainsKey(sSize))
							{
								scalesFound.Add(sSize, scale);
							}
						}
						else
						{
							if (!scalesNoSize.Contains(scale))
								scalesNoSize.Add(scale);
						}
					}
				}
			}

			// If we didnt find any scales with sizes, then check if there is only one scale to the page, and there is only one paper size stated on the page
			if (scalesFound.Count == 0)
			{
				if (scalesNoSize.Count == 1)
				{
					string uniquePaperSize = FindUniquePaperSize(words);
					if (!String.IsNullOrEmpty(uniquePaperSize))
					{
						scalesFound.Add(uniquePaperSize, scalesNoSize[0]);
					}
				}
			}

			return scalesFound;
		}

		private string FindUniquePaperSize(string[] words)
		{
			List<string> uniquePaperSizes = new List<string>();
			foreach (string sVal in words)
			{
				if (PaperSizes.Find(sVal) != null)
				{
					if (!uniquePaperSizes.Contains(sVal))
						uniquePaperSizes.Add(sVal);
				}
			}
			if (uniquePaperSizes.Count == 1)
				return uniquePaperSizes[0];
			return null;
		}

		private string FindNearbyPaperSize(string[] words, int iBase)
		{
			// Check 4 words either side to find the word that qualifies as a paper size. If there is only a single on
			// found > 0, then this is the scale.
			for ( int i = 1; i < 5; i++ )
			{
				int iCheck = iBase + i;
				if (WordIsPaperSize(words, iCheck))
					return words[iCheck];

				iCheck = iBase - i;
				if (WordIsPaperSize(words, iCheck))
					return words[iCheck];
			}
			return null;
		}

		private bool WordIsPaperSize(string[] words, int iCheck)
		{
			if (iCheck < 0 || iCheck >= words.Length)
				return false;
			if (PaperSizes.Find( words[iCheck] ) != null )
				return true;
			return false;
		}

		private List<string> GetTextOnPage()
		{
			List<TextShape> textShapes = new List<TextShape>();
			foreach (Shape shape in m_Page.CreateShapes())
			{
				if (shape is TextShape)
					textShapes.Add((TextShape)shape);
			}
			TextShape[] textShapesAry = textShapes.ToArray();

			// Now try finding rotated text
			List<List<string>> lines = new List<List<string>>();
			System.Drawing.Drawing2D.Matrix totalRotateMatrix = new Matrix();
			for (int i = 0; i < 4; i++)
			{
				lines.Add(GetTextOnPage(totalRotateMatrix, textShapesAry));
				totalRotateMatrix.Rotate(90);
			}

			// Use the set with the minimum words in it
			int iUse = -1;
			int minVal = Int16.MaxValue;
			for ( int i = 0; i < 4; i++ )
			{
				if ( lines[i].Count < minVal ) 
				{
					iUse = i;
					minVal = lines[i].Count;
				}
			}
			return lines[iUse];
		}

		private List<string> GetTextOnPage(System.Drawing.Drawing2D.Matrix rotateMatrix, TextShape[] textShapes)
		{
			PointF prevPointTopLeft = new PointF();
			float prevBoxWidth = 0;
			List<string> lines = new List<string>();
			foreach (TextShape ts in textShapes)
			{
				Matrix combinedMatrix = rotateMatrix;
				if (ts.Transform != null)
				{
					combinedMatrix = ts.Transform.CreateGdiMatrix();
					combinedMatrix.Multiply(rotateMatrix, MatrixOrder.Append);
				}
				PointF pointTopLeft = new PointF( (float)ts.X, (float)ts.Y );
				PointF pointBottomRight = new PointF( (float)ts.X + (float)ts.BoundingBox.Width, (float)ts.Y + (float)ts.BoundingBox.Height );
				PointF[] points = new PointF[] { pointTopLeft, pointBottomRight };
				combinedMatrix.TransformPoints(points);
				pointTopLeft = points[0];
				pointBottomRight = points[1];
				SizeF boxSize = new SizeF(Math.Abs( pointBottomRight.X - pointTopLeft.X), Math.Abs( pointBottomRight.Y - pointTopLeft.Y));
								
				// New line, if the new vertical position is well above/below the previous.
				// eg. vertical pos change is 0.5 of size.
				if (prevPointTopLeft.Y - pointTopLeft.Y > boxSize.Height / 2 )
				{
					lines.Add("\n");
					lines.Add("\n");
				}
				// Check if the point is to the left of previous point? Means the text is on a new line
				else if (pointTopLeft.X < prevPointTopLeft.X)
				{
					lines.Add("\n");
					lines.Add("\n");
				}
				// New line if horizonal distance is greater than previous box size width as it happens sometimes where previous line 
				// is larger then new line causing them to be seen as the same line.
				else if (pointTopLeft.X - (prevPointTopLeft.X + prevBoxWidth) > 1.2 * (boxSize.Width/ts.Text.Length))
				{
					lines.Add( "\t" );
				}

				prevPointTopLeft = pointTopLeft;
				prevBoxWidth = boxSize.Width;
				lines.Add(ts.Text);
			}

			return lines;
		}
	}
}
