/*
 * Helpers for the order and pacing of websocket messages. WSQueue hands received messages to a
 * dispatch callback in arrival order. A message whose action is registered as blocking stays at
 * the head after dispatch and holds back later messages until BlockComplete is called with that
 * action. WSReplyMsg keeps a static table that maps a send action to the reply actions answering
 * it, so OnSend refuses a repeat send while a reply is pending and OnRecv ends the wait.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolreLor;

namespace ReadBook
{
    /// <summary>
    /// 消息丢到这个队列排序、过滤
    /// </summary>
    public class WSQueue
    {
        public enum State
        {
            Wait,
            Dispatched
        }

        public class QueueData
        {
            /// <summary>
            /// Dispatched marks a blocking head message already handed out, so it is never
            /// dispatched a second time.
            /// </summary>
            public State state;
            public WSReceiver recv;

            public QueueData(WSReceiver msg, State s)
            {
                recv = msg;
                state = s;
            }
        }

        /// <summary>
        /// Action ids whose messages must complete before later messages dispatch; AddBlock keeps
        /// out duplicates.
        /// </summary>
        private List<int> mBlockActions;
        private Queue<QueueData> mQueue;
        private Action<WSReceiver> mDispatch;

        public WSQueue(Action<WSReceiver>  dispatch)
        {
            mDispatch = dispatch;
            mBlockActions = new List<int>();
            mQueue = new Queue<QueueData>();
        }

        public void OnMessage(WSReceiver recv)
        {
            // 一个消息过来查看队列，如果队列没有前个还在执行中的消息的话
            // 立即执行，如果有的话，则丢进队列等待执行
            mQueue.Enqueue(new QueueData(recv, State.Wait));
            // With nothing blocking, the new message is dispatched within this call.
            Dispatch();
        }

        public void ClearMessage()
        {
            mQueue.Clear();
        }

        public void AddBlock(int actionId)
        {
            if (mBlockActions.Contains(actionId))
            {
                return;
            }
            mBlockActions.Add(actionId);
        }

        public void RemoveBlock(int actionId)
        {
            if (mBlockActions.Contains(actionId))
            {
                mBlockActions.Remove(actionId);
            }
        }

        /// <summary>
        /// Advances only when the head message has this action; completions for any other action
        /// are ignored. Example: head action 5 is blocking and message 7 waits; BlockComplete(5)
        /// dequeues 5, then Dispatch sends 7.
        /// </summary>
        public void BlockComplete(int actionId)
        {
            if (mQueue.Count == 0)
            {
                return;
            }
            if (mQueue.Peek().recv.action == actionId)
            {
                mQueue.Dequeue();
                Dispatch();
            }
        }

        /// <summary>
        /// Recursive: each call dispatches at most one message and calls itself for the next, so a
        /// backlog drains in one pass until a blocking message stops it.
        /// </summary>
        private void Dispatch()
        {
            // 从队头开始执行
            if (mQueue.Count == 0)
            {
                return;
            }

            // 如果没有阻塞型消息，非阻塞消息直接执行
            if (mBlockActions.Count == 0)
            {
                var first = mQueue.Dequeue();
                // A head already marked Dispatched, for example one whose block was later removed,
                // is dropped without being sent again.
                if (first.state != State.Dispatched) mDispatch(first.recv);
                Dispatch();
                return;
            }

            // 队列中有阻塞型消息
            // peek 查看第一个消息
            var msg = mQueue.Peek();
            // A blocking head that was already sent stops the queue until BlockComplete removes
            // it.
            if (msg.state == State.Dispatched)
            {
                return;
            }

            // 阻塞性消息执行后指定是否出队
            mDispatch(msg.recv);
            if (mBlockActions.Contains(msg.recv.action))
            {
                // Left at the head so later messages wait for its BlockComplete.
                msg.state = State.Dispatched;
                // 继续等待dispatch的消息完成
            }
            else
            {
                mQueue.Dequeue();
                Dispatch();
            }
        }
    }

    public class WSReplyMsg
    {
        // 请求
        private int mSendAction;

        // 响应
        private List<int> mRecvActions;

        // 是否有请求回应中
        private bool mWaiting;

        /// <summary>
        /// Shared static table with one entry per send action.
        /// </summary>
        public static List<WSReplyMsg> replyList = new List<WSReplyMsg>();

        // 一个请求可以对应多个响应
        public static void Add(int send, int recv)
        {
            // Example: Add(10, 11) then Add(10, 12) gives one entry for send 10 with replies 11
            // and 12; the same reply may be added twice.
            var index = FindIndex(item => item.mSendAction == send);
            if (index < 0)
            {
                replyList.Add(new WSReplyMsg(send, recv));
                return;
            }

            replyList[index].mRecvActions.Add(recv);
        }

        public static void Remove(int send)
        {
            // Removes the whole entry, with all its reply actions.
            var index = FindIndex(item => item.mSendAction == send);
            if (index >= 0)
            {
                replyList.RemoveAt(index);
            }
        }

        public static bool ContainsSend(int send)
        {
            return FindIndex(item => item.mSendAction == send) >= 0;
        }

        public static bool ContainsRecv(int recv)
        {
            // True if any entry lists this reply action.
            var e = Find(item => item.FindRecv(recv));
            return e != null;
        }

        // 发送消息时调用，检查是否有等待中的请求
        // 返回    true 可以发送，false此发送消息前还有一个未回应中的请求
        public static bool OnSend(int send)
        {
            // 判断发送消息是否需要服务器回应
            var item = Find(reply => reply.mSendAction == send);
            if (item == null)
            {
                return true;
            }
            // 判断这个请求是否已经有正在等待中的
            if (item.mWaiting)
            {
                return false;
            }
            // Example: after Add(10, 11), OnSend(10) returns true, and a second OnSend(10) returns
            // false until OnRecv(11) or a Reset.
            item.mWaiting = true;
            return true;
        }

        // 当收到消息时，终止请求等待状态
        public static void OnRecv(int recv)
        {
            // Only the first entry listing this reply action is cleared, so if two send actions
            // share a reply the later one stays waiting.
            var item = Find(reply => reply.FindRecv(recv));
            if (item == null)
            {
                return;
            }

            item.mWaiting = false;
        }

        // 场景切换重置
        public static void Reset()
        {
            foreach (var v in replyList)
            {
                v.mWaiting = false;
            }
        }

        /// <summary>
        /// Clears the wait for one send action; an unknown action does nothing.
        /// </summary>
        public static void Reset(int send)
        {
            var v = Find(item => item.mSendAction == send);
            if (v != null)
            {
                v.mWaiting = false;
            }
        }

        /// <summary>
        /// Returns the first entry that matches, or null.
        /// </summary>
        private static WSReplyMsg Find(Predicate<WSReplyMsg> macth)
        {
            foreach (var v in replyList)
            {
                if (macth(v))
                {
                    return v;
                }
            }
            return null;
        }

        private static int FindIndex(Predicate<WSReplyMsg> macth)
        {
            for (int i = 0; i < replyList.Count; i++)
            {
                if (macth(replyList[i]))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Private, so entries come only from Add, each starting with one reply action and not
        /// waiting.
        /// </summary>
        private WSReplyMsg(int send, int recv)
        {
            mSendAction = send;
            mRecvActions = new List<int>();
            mRecvActions.Add(recv);
            mWaiting = false;
        }

        private bool FindRecv(int recv)
        {
            for (int i = 0; i < mRecvActions.Count; i++)
            {
                if (mRecvActions[i] == recv)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
