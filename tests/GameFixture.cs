/*
 * Hosts one game on its own thread for the whole test run and moves test work onto that thread. A
 * subclass runs every queued action after each Update and, when a frame is asked for, copies the
 * back buffer after Draw into a waiting TaskCompletionSource. Run queues work and blocks for its
 * result or exception. WaitFor polls a condition once per queued run, and Frame returns the next
 * drawn image. The constructor returns only after the first Update has run, and Dispose queues
 * Exit so the loop ends on its own thread.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace BrariTro.Tests
{
    /// <summary>
    /// Runs the real game on one thread for the whole test run; tests hand work to its Update.
    /// </summary>
    public class GameFixture : IDisposable
    {
        private class TestGame : BrariTroGame
        {
            public readonly ConcurrentQueue<Action> Work = new ConcurrentQueue<Action>();
            public TaskCompletionSource<Color[]> FrameRequest;

            protected override void Update(GameTime gameTime)
            {
                // The base Update runs first, so queued work sees the state this frame's input and
                // animation have produced.
                base.Update(gameTime);
                // Drains the queue, including actions that earlier actions enqueue during this
                // loop.
                while (Work.TryDequeue(out Action work))
                    work();
            }

            protected override void Draw(GameTime gameTime)
            {
                base.Draw(gameTime);
                if (FrameRequest == null)
                    return;
                // One Color per pixel, filled row by row; at 1000 by 600 this is 600000.
                Color[] frame = new Color[GraphicsDevice.PresentationParameters.BackBufferWidth * GraphicsDevice.PresentationParameters.BackBufferHeight];
                GraphicsDevice.GetBackBufferData(frame);
                FrameRequest.SetResult(frame);
                // Cleared so each request is answered once; a second SetResult on the same source
                // would throw.
                FrameRequest = null;
            }
        }

        private readonly TestGame game;
        private readonly Thread thread;

        public BrariTroGame Game { get { return game; } }

        /// <summary> The next drawn frame, row by row. </summary>
        public Color[] Frame
        {
            get
            {
                TaskCompletionSource<Color[]> request = new TaskCompletionSource<Color[]>();
                // The request is stored on the game's thread, so the frame returned is drawn after
                // this call.
                Run(() => game.FrameRequest = request);
                Assert.True(request.Task.Wait(TimeSpan.FromSeconds(20)), "the game did not draw");
                return request.Task.Result;
            }
        }

        public GameFixture()
        {
            TaskCompletionSource<TestGame> started = new TaskCompletionSource<TestGame>();
            thread = new Thread(() =>
            {
                try
                {
                    using (TestGame g = new TestGame())
                    {
                        // Runs in the first Update, so the constructor only returns once content
                        // is loaded and the loop is running.
                        g.Work.Enqueue(() => started.TrySetResult(g));
                        g.Run();
                    }
                }
                catch (Exception e)
                {
                    // A failure to build or run the game reaches the waiting constructor instead
                    // of staying on this thread.
                    started.TrySetException(e);
                }
            });
            thread.Start();
            Assert.True(started.Task.Wait(TimeSpan.FromSeconds(60)), "the game did not start");
            game = started.Task.Result;
        }

        public T Run<T>(Func<T> work)
        {
            TaskCompletionSource<T> done = new TaskCompletionSource<T>();
            game.Work.Enqueue(() =>
            {
                try { done.SetResult(work()); }
                catch (Exception e) { done.SetException(e); }
            });
            Assert.True(done.Task.Wait(TimeSpan.FromSeconds(20)), "the game did not run the work");
            // GetAwaiter().GetResult rethrows the work's own exception instead of an
            // AggregateException.
            return done.Task.GetAwaiter().GetResult();
        }

        public void Run(Action work)
        {
            Run(() => { work(); return true; });
        }

        /// <summary> Waits, a frame at a time, until the condition holds on the game's thread. </summary>
        public bool WaitFor(Func<bool> condition, double seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                // Each check waits for an Update, so polling goes at frame rate without a sleep.
                if (Run(condition))
                    return true;
            }
            return false;
        }

        public void Dispose()
        {
            // Queued rather than called so Exit runs on the game's thread; the join waits at most
            // 20 seconds.
            game.Work.Enqueue(game.Exit);
            thread.Join(TimeSpan.FromSeconds(20));
        }
    }

    /// <summary>
    /// Test classes in the "Game" collection share this one fixture, and xUnit does not run them in
    /// parallel with each other.
    /// </summary>
    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
