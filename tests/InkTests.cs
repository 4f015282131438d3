/*
 * Tests the ink tree of layers, areas, strokes and points, the arrays and decimal times derived
 * from it, and the AreaWriter and AreaReader pair that moves whole areas in and out. Strokes are
 * timed by duration, start seconds and start milliseconds, and times combine as seconds plus
 * milliseconds / 1000. The last test checks how UpdateTimeStampsAfterChangingStrokes turns stroke
 * starts into paper area stamps and the creation time.
 */
using System;
using Xunit;

namespace Calbelia.Pen.Document.Tests
{
	/// <summary>
	/// Ink in layers, areas, strokes and points, and what is computed from it.
	/// </summary>
	public class InkTests
	{
		/// <summary>
		/// Adds a layer and an area in it, indexing with the values the Add calls return.
		/// </summary>
		private static LArea NewArea(LDocument doc, string name)
		{
			LLayer layer = doc.Layers[doc.Layers.Add()];
			return layer.Areas[layer.Areas.Add(name)];
		}

		[Fact]
		public void Strokes_KeepTheirPointsAndTimes()
		{
			LArea area = NewArea(new LDocument(), "sketch");
			Assert.Equal(0, area.Strokes.Add(100, 10, 250));
			Assert.Equal(1, area.Strokes.Add(200, 12, 500));
			LPoints first = area.Strokes[0].Points;
			first.Add(new float[] { 1.5f, 2 }, new float[] { 3, 4 }, new byte[] { 10, 20 });
			area.Strokes[1].Points.Add(new float[] { 5, 6, 7 }, new float[] { 8, 9, 10 }, new byte[] { 30, 40, 50 });
			// One x against two y values: this call stores nothing, so the stroke ends with the
			// three points from the calls before and after.
			first.Add(new float[] { 9 }, new float[] { 9, 9 }, new byte[] { 9 });
			first.Add(new float[] { 2.5f }, new float[] { 5 }, new byte[] { 15 });

			Assert.Equal(3, first.Count);
			Assert.Equal(new float[] { 1.5f, 2, 2.5f }, first.XCoords);
			Assert.Equal(new float[] { 3, 4, 5 }, first.YCoords);
			Assert.Equal(new byte[] { 10, 20, 15 }, first.Forces);

			LStrokes strokes = area.Strokes;
			Assert.Equal(2, strokes.Count);
			Assert.Equal(new float[] { 5, 6, 7 }, strokes.XCoords[1]);
			Assert.Equal(new float[] { 8, 9, 10 }, strokes.YCoords[1]);
			Assert.Equal(new byte[] { 30, 40, 50 }, strokes.Forces[1]);
			// Three parallel arrays by stroke: durations, start seconds, start milliseconds.
			int[][] dsms = strokes.DurationStartSecMillisec;
			Assert.Equal(new[] { 100, 200 }, dsms[0]);
			Assert.Equal(new[] { 10, 12 }, dsms[1]);
			Assert.Equal(new[] { 250, 500 }, dsms[2]);
			// Last is the latest stroke start, 12 + 500/1000 = 12.5; the interval runs from the
			// earliest start, 10 + 250/1000 = 10.25, to that same 12.5, with no duration added.
			Assert.Equal(12.5m, strokes.Last);
			decimal start, end;
			strokes.GetInterval(out start, out end);
			Assert.Equal(10.25m, start);
			Assert.Equal(12.5m, end);
		}

		[Fact]
		public void Translate_MovesEveryPointAndKeepsTheForces()
		{
			LArea area = NewArea(new LDocument(), "sketch");
			area.Strokes.Add(1, 1, 1);
			area.Strokes.Add(1, 2, 1);
			area.Strokes[0].Points.Add(new float[] { 1, 3 }, new float[] { 2, 4 }, new byte[] { 7, 8 });
			area.Strokes[1].Points.Add(new float[] { 0.5f }, new float[] { 10 }, new byte[] { 9 });

			// Adds dx and dy to every point: x 1 becomes 11, y 2 becomes 0.5.
			area.Translate(10, -1.5f);

			Assert.Equal(new float[] { 11, 13 }, area.Strokes[0].Points.XCoords);
			Assert.Equal(new float[] { 0.5f, 2.5f }, area.Strokes[0].Points.YCoords);
			Assert.Equal(new byte[] { 7, 8 }, area.Strokes[0].Points.Forces);
			Assert.Equal(new float[] { 10.5f }, area.Strokes[1].Points.XCoords);
			Assert.Equal(new float[] { 8.5f }, area.Strokes[1].Points.YCoords);
		}

		[Fact]
		public void Layers_AreCopiedRemovedAndCleared()
		{
			LDocument source = new LDocument();
			TestFiles.AddInk(source.Layers[source.Layers.Add()], "to", 5);

			LDocument target = new LDocument();
			target.Layers.Add();
			// Adding a layer from another document copies it and returns its index in the target.
			Assert.Equal(1, target.Layers.Add(source.Layers[0]));
			target.Layers.Add();
			Assert.Equal(3, target.Layers.Count);
			Assert.Equal(1, target.Layers[1].Areas.Area("to").Strokes.Count);

			target.Layers.RemoveAt(0);
			Assert.Equal(2, target.Layers.Count);
			// Removing index 0 shifts the copied layer down; its stroke keeps the start of 5 given
			// to AddInk.
			Assert.Equal(5, target.Layers[0].Areas.Area("to").Strokes[0].StartS);

			target.Layers.Compressed = true;
			// Clear removes the layers but keeps the Compressed flag.
			target.Layers.Clear();
			Assert.Equal(0, target.Layers.Count);
			Assert.True(target.Layers.Compressed);
		}

		[Fact]
		public void AreaWriterAndReader_StreamStrokesInAndOut()
		{
			LDocument doc = new LDocument();
			LLayer layer = doc.Layers[doc.Layers.Add()];
			AreaWriter writer = new AreaWriter("Strokes pen");
			writer.AddStroke(100, 10, 250, new float[] { 1, 2 }, new float[] { 3, 4 }, new byte[] { 5, 6 });
			writer.AddStroke(200, 11, 0, new float[] { 7 }, new float[] { 8 }, new byte[] { 9 });
			// Add writes the collected strokes as a new area of the layer and returns the area's
			// index.
			Assert.Equal(0, writer.Add(layer));
			Assert.Equal(2, layer.Areas.Area("Strokes pen").Strokes.Count);

			AreaReader reader = new AreaReader(layer.Areas.Area("Strokes pen"));
			int duration, startS, startMS;
			float[] x, y;
			byte[] f;
			Assert.True(reader.ReadStroke(out duration, out startS, out startMS, out x, out y, out f));
			Assert.Equal(new[] { 100, 10, 250 }, new[] { duration, startS, startMS });
			Assert.Equal(new float[] { 1, 2 }, x);
			Assert.Equal(new float[] { 3, 4 }, y);
			Assert.Equal(new byte[] { 5, 6 }, f);
			Assert.True(reader.ReadStroke(out duration, out startS, out startMS, out x, out y, out f));
			Assert.Equal(new float[] { 7 }, x);
			// Past the last stroke ReadStroke returns false and sets duration to -1.
			Assert.False(reader.ReadStroke(out duration, out startS, out startMS, out x, out y, out f));
			Assert.Equal(-1, duration);
			reader.Close();
		}

		[Fact]
		public void AreaStreams_StoreAnEmptyAreaAndResetAMismatchedStroke()
		{
			LDocument doc = new LDocument();
			LLayer layer = doc.Layers[doc.Layers.Add()];
			// An area with no strokes is still created.
			new AreaWriter("empty").Add(layer);
			Assert.Equal(0, layer.Areas.Area("empty").Strokes.Count);

			AreaWriter writer = new AreaWriter("odd");
			// x and y lengths differ: the stroke is still stored and read, but with times of -1
			// and empty point arrays.
			writer.AddStroke(100, 10, 250, new float[] { 1, 2 }, new float[] { 3 }, new byte[] { 5, 6 });
			writer.Add(layer);
			AreaReader reader = new AreaReader(layer.Areas.Area("odd"));
			int duration, startS, startMS;
			float[] x, y;
			byte[] f;
			Assert.True(reader.ReadStroke(out duration, out startS, out startMS, out x, out y, out f));
			Assert.Equal(new[] { -1, -1, -1 }, new[] { duration, startS, startMS });
			Assert.Empty(x);
			Assert.Empty(y);
			Assert.Empty(f);
			Assert.False(reader.ReadStroke(out duration, out startS, out startMS, out x, out y, out f));
		}

		[Fact]
		public void UpdateTimeStamps_SetsEachAreasLastAndTheCreationTime()
		{
			LDocument doc = new LDocument();
			doc.Paper.Areas.Add("a", 0, 0, 1, 1, "text");
			doc.Paper.Areas.Add("b", 0, 0, 1, 1, "text");
			doc.Paper.Areas.Add("c", 0, 0, 1, 1, "text");
			doc.Paper.Areas.Area("c").Last = 99;
			LLayer first = doc.Layers[doc.Layers.Add()];
			LLayer second = doc.Layers[doc.Layers.Add()];
			// Area a is inked at 172800 and 86400 seconds, b at 259200, and c exists in a layer
			// with no strokes.
			TestFiles.AddInk(first, "a", 172800);
			TestFiles.AddInk(second, "a", 86400);
			TestFiles.AddInk(second, "b", 259200);
			second.Areas.Add("c");

			doc.UpdateTimeStampsAfterChangingStrokes();

			// Each area's Last becomes its latest stroke start, c's earlier 99 is reset to 0, and
			// Created is the earliest start, 86400 seconds after the Unix epoch, in local time.
			Assert.Equal(172800m, doc.Paper.Areas.Area("a").Last);
			Assert.Equal(259200m, doc.Paper.Areas.Area("b").Last);
			Assert.Equal(0m, doc.Paper.Areas.Area("c").Last);
			Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc).ToLocalTime(), doc.History.Created);
		}
	}
}
