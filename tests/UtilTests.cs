/*
 * Checks the utility helpers without the running game, each through fixed inputs whose expected
 * values show the helper's rounding, ordering or error rule. The geometry and transform tests
 * trace concrete numbers through matrices, rectangles and fonts. The copier tests separate deep
 * copying from the null and non-serializable cases. The spin-lock tests start real threads and
 * bound their waits with sleeps and join timeouts. The priority-queue tests cover ordering under
 * both the default and a reversed comparer.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BrariTro.Util;
using ExternalClasses.Util;
using Xunit;

namespace BrariTro.Tests
{
    public class CameraTests
    {
        [Fact]
        public void ViewLooksFromPositionAtTarget()
        {
            Matrix view = new Camera().CameraLookAt();
            // The origin lands on the view's -Z axis at √37 ≈ 6.083, so the default camera faces
            // the origin from that distance.
            Vector3 target = Vector3.Transform(Vector3.Zero, view);
            Assert.Equal(0f, target.X, 4);
            Assert.Equal(0f, target.Y, 4);
            Assert.Equal(-(float)Math.Sqrt(37), target.Z, 4);
        }

        [Fact]
        public void FixedPerspectiveIs1000By600AndPrintsItsValues()
        {
            Perspective p = new CameraAndPerspective().PerspectiveConfig;
            Matrix projection = p.PerspectiveFiledOfView();
            // A field-of-view projection has M11 = M22 / aspect, so M22 / M11 recovers 1000 / 600
            // ≈ 1.667.
            Assert.Equal(1000f / 600f, projection.M22 / projection.M11, 4);
            // Prints the field of view π/4 radians, the aspect, near 0.1 and far 1000. Both sides
            // are formatted with the current culture.
            Assert.Equal(string.Format("FiledOfView={0} AspectRatio={1} NearPlaneDistance={2} FarPlaneDistance={3}",
                .7853982f, 1000f / 600f, .1f, 1000f), p.ToString());
        }
    }

    public class ExtensionsTests
    {
        [Fact]
        public void PointsAndRectangles()
        {
            // Scale drops fractions: (5, 3) × 1.5 = (7.5, 4.5) becomes (7, 4).
            Assert.Equal(new Point(7, 4), new Point(5, 3).Scale(1.5, 1.5));
            Assert.Equal(new Point(3, -1), new Point(5, 3).Delta(new Point(2, 4)));
            Assert.Equal(new Point(7, 7), new Point(5, 3).DeltaPlus(new Point(2, 4)));
            // A 3×3 box centred in 10×10 lands at (4, 4).
            Assert.Equal(new Rectangle(4, 4, 3, 3), new Rectangle(0, 0, 3, 3).Centralize(new Rectangle(0, 0, 10, 10)));
            // 1 + 2.7 = 3.7 and 2 + 3.2 = 5.2 become 3 and 5.
            Assert.Equal(new Rectangle(3, 5, 4, 4), new Rectangle(1, 2, 4, 4).OffsetXY(new Vector2(2.7f, 3.2f)));
            Assert.Equal(new Rectangle(3, 2, 6, 4), new Rectangle(2, 2, 4, 4).ScaleXY(1.5));
        }

        [Fact]
        public void ContainmentRoundsOrCrops()
        {
            Rectangle rect = new Rectangle(0, 0, 3, 3);
            // 2.5 counts as inside; 2.6 rounds to 3, the rectangle's excluded right edge.
            // ContainsCropped drops the fraction, so 2.9 is tested as 2.
            Assert.True(rect.ContainsRounded(new Vector2(2.5f, 0)));
            Assert.False(rect.ContainsRounded(new Vector2(2.6f, 0)));
            Assert.True(rect.ContainsCropped(new Vector2(2.9f, 0)));
            // Unlike Rectangle, the Vector4 check includes the far corner (3, 3).
            Assert.True(new Vector4(0, 0, 3, 3).Contains(new Vector2(3, 3)));
            Assert.False(new Vector4(0, 0, 3, 3).Contains(new Vector2(3.1f, 0)));
        }

        [Fact]
        public void ColoursKeepAllChannels()
        {
            Color c = new Color(10, 20, 30, 40);
            System.Drawing.Color forms = c.ToFormsColor();
            // FromArgb takes alpha first, so A = 40, R = 10, G = 20, B = 30. Converting back must
            // return the original colour.
            Assert.Equal(System.Drawing.Color.FromArgb(40, 10, 20, 30), forms);
            Assert.Equal(c, forms.ToXnaColor());
        }

        [Fact]
        public void CenterStringRoundsScaledSizeUp()
        {
            // A one-glyph font with no texture: 'A' is 101×21 with line spacing 21 and kerning of
            // zero bearings around width 101.
            SpriteFont font = new SpriteFont(null, new List<Rectangle> { new Rectangle(0, 0, 101, 21) },
                new List<Rectangle> { new Rectangle(0, 0, 101, 21) }, new List<char> { 'A' }, 21, 0,
                new List<Vector3> { new Vector3(0, 101, 0) }, null);
            Assert.Equal(new Vector2(101, 21), font.MeasureString("A"));
            // Scaled by 0.5 the size is 50.5×10.5, rounded up to 51×11. Its halves, 25.5 and 5.5,
            // are subtracted from the centre (100, 50).
            Assert.Equal(new Vector2(100 - 25.5f, 50 - 5.5f), font.CenterString("A", new Rectangle(0, 0, 200, 100), 0.5, 0.5));
        }
    }

    public class MatrixTransformsTests
    {
        [Fact]
        public void ScalesThenRotatesInDegreesThenTranslates()
        {
            MatrixTransforms t = new MatrixTransforms { Scale = new Vector3(2), Rotation = new Vector3(0, 0, 90), Translation = new Vector3(0, 0, 5) };
            // UnitX is scaled to (2, 0, 0), rotated 90 degrees about Z to (0, 2, 0), then moved to
            // (0, 2, 5). Translating before scaling would give Z = 10 instead.
            Vector3 p = Vector3.Transform(Vector3.UnitX, t.CreateTransform());
            Assert.Equal(0f, p.X, 4);
            Assert.Equal(2f, p.Y, 4);
            Assert.Equal(5f, p.Z, 4);
        }

        [Fact]
        public void ScaleIsSkippedUnlessAllPositive()
        {
            // With a zero or negative scale component and no rotation or translation, the result
            // is identity, so scale was ignored.
            Assert.Equal(Matrix.Identity, new MatrixTransforms().CreateTransform());
            Assert.Equal(Matrix.Identity, new MatrixTransforms { Scale = new Vector3(2, 0, 1) }.CreateTransform());
            Assert.Equal(Matrix.Identity, new MatrixTransforms { Scale = new Vector3(2, 2, -1) }.CreateTransform());
        }
    }

    public class ObjectCopierTests
    {
        [Fact]
        public void CloneIsADeepCopy()
        {
            MatrixTransforms source = new MatrixTransforms { Rotation = new Vector3(1, 2, 3), Translation = new Vector3(4, 5, 6) };
            MatrixTransforms copy = ObjectCopier.Clone(source);
            Assert.NotSame(source, copy);
            // The copy builds the same matrix, yet changing its Translation leaves the source
            // untouched.
            Assert.Equal(source.CreateTransform(), copy.CreateTransform());
            copy.Translation = Vector3.Zero;
            Assert.Equal(new Vector3(4, 5, 6), source.Translation);

            List<int[]> list = new List<int[]> { new[] { 1 } };
            // The object overload copies nested arrays too: writing into the copy's array leaves
            // the original at 1.
            List<int[]> listCopy = (List<int[]>)ObjectCopier.Clone((object)list);
            listCopy[0][0] = 2;
            Assert.Equal(1, list[0][0]);
        }

        [Fact]
        public void NonSerializableAndNull()
        {
            Assert.Throws<ArgumentException>(() => ObjectCopier.Clone(new Camera()));
            Assert.Throws<ArgumentException>(() => ObjectCopier.Clone((object)new Camera()));
            // The generic overload rejects a non-serializable type even for null. A null of a
            // serializable type, or a null object, comes back as null.
            Assert.Throws<ArgumentException>(() => ObjectCopier.Clone<Camera>(null));
            Assert.Null(ObjectCopier.Clone<MatrixTransforms>(null));
            Assert.Null(ObjectCopier.Clone((object)null));
        }
    }

    public class RelativeCoordinatesToPixelsTests
    {
        [Fact]
        public void YUpSpaceMapsToViewportPixels()
        {
            // Maps a 20 by 10 Y-up space onto 1000×600 pixels. y = 10 is the top row 0 and y = 0
            // is the bottom, 600. x = 10 maps to 10/20 × 1000 = 500. One unit is 50 pixels wide
            // and 60 high.
            RelativeCoordinatesToPixels r = new RelativeCoordinatesToPixels(20, 10, new Viewport(0, 0, 1000, 600));
            Assert.Equal(0, r.TransformY(10));
            Assert.Equal(600, r.TransformY(0));
            Assert.Equal(500, r.TransformX(10));
            Assert.Equal(50, r.TransformWidth(1));
            Assert.Equal(60, r.TransformHeight(1));
        }
    }

    public class SpinLockTests
    {
        [Fact]
        public void SecondLockWaitsForUnlock()
        {
            // The argument is one millisecond expressed in ticks.
            BrariTro.Util.SpinLock l = new BrariTro.Util.SpinLock(TimeSpan.FromMilliseconds(1).Ticks);
            l.Lock();
            bool entered = false;
            Thread other = new Thread(() => { l.Lock(); entered = true; });
            other.Start();
            // The other thread must still be blocked after 100 ms. After Unlock, it must get in
            // within the 2-second join.
            Thread.Sleep(100);
            Assert.False(entered);
            l.Unlock();
            Assert.True(other.Join(2000));
            Assert.True(entered);
        }

        [Fact]
        public void ThreadsLockingTogetherNeverOverlap()
        {
            BrariTro.Util.SpinLock l = new BrariTro.Util.SpinLock(0);
            // inside goes above 1 only if two threads hold the lock at once; 4 threads × 100000
            // rounds must record no overlap.
            int inside = 0, overlaps = 0;
            Thread[] threads = new Thread[4];
            for (int t = 0; t < threads.Length; t++)
            {
                threads[t] = new Thread(() =>
                {
                    for (int n = 0; n < 100000; n++)
                    {
                        l.Lock();
                        if (Interlocked.Increment(ref inside) != 1)
                            Interlocked.Increment(ref overlaps);
                        Interlocked.Decrement(ref inside);
                        l.Unlock();
                    }
                });
                threads[t].Start();
            }
            foreach (Thread thread in threads)
                thread.Join();
            Assert.Equal(0, overlaps);
        }
    }

    public class PriorityQueueTests
    {
        [Fact]
        public void DequeuesMinAndMaxInOrder()
        {
            PriorityQueue<int> q = new PriorityQueue<int>(4, null);
            q.Enqueue(3);
            q.Enqueue(1);
            q.EnqueueRange(new[] { 5, 2 });
            // With a null comparer, ints use their default order, and enumeration yields them
            // ascending.
            Assert.Equal(new[] { 1, 2, 3, 5 }, q);
            Assert.Equal(1, q.DequeueMin());
            Assert.Equal(5, q.DequeueMax());
            // Taking 1 and 5 leaves 2 and 3.
            Assert.Equal(2, q.Count);
        }

        [Fact]
        public void CustomComparerAndEmptyQueue()
        {
            PriorityQueue<int> q = new PriorityQueue<int>(2, Comparer<int>.Create((a, b) => b.CompareTo(a)));
            q.EnqueueRange(new[] { 1, 3 });
            // The reversed comparer makes 3 the minimum and 1 the maximum. Once the queue is
            // empty, both dequeues throw ArgumentOutOfRangeException.
            Assert.Equal(3, q.DequeueMin());
            Assert.Equal(1, q.DequeueMax());
            Assert.Throws<ArgumentOutOfRangeException>(() => q.DequeueMin());
            Assert.Throws<ArgumentOutOfRangeException>(() => q.DequeueMax());
        }
    }
}
