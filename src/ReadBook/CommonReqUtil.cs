/*
 * Sends the app's home-page, course, homework, shop and login requests and copies each reply into
 * the shared GameData store before running the caller's callback. Most methods build a MessageData
 * request, call Send, and chain SetOnComplete and often SetOnFiled. The success handler casts the
 * reply to its concrete type, calls Update on the matching GameData entry, then runs the callback.
 * Some requests skip the network when data is already held: static flags for banners and all
 * courses, per-id caches for books in a course and book info, and an existing-data check for rank.
 * The two login flows store the returned token and profile in several preference stores, then
 * refresh open main-menu windows through UpdateAllSituation.
 */
using System;
using System.Collections.Generic;
using SolreLor;
using LitJson;
using UnityEngine;


namespace ReadBook
{
    /// <summary>
    /// 首页的网络请求
    /// </summary>
    public static class CommonReqUtil
    {
        /// <summary>
        /// Set true only after a banner reply has been stored. It is cleared when a request fails
        /// or when the caller passes isRest, so the next call fetches again.
        /// </summary>
        public static bool isGetBannerData = false;
        /// <summary>
        /// Set only when an all-course reply carries a non-null KeCheng list, and nothing in this
        /// class clears it. After the first such reply, every later ReqAllCourseMsg call skips the
        /// network.
        /// </summary>
        private static bool IsReqAllCourseMsg = false;
        /// <summary>
        /// Holds the callback from the latest ReqLessonDetails call, which ReadJsonPicture runs
        /// when the reply arrives. Only one callback is kept, so a second call made before the
        /// first reply arrives replaces the first caller's callback.
        /// </summary>
        private static System.Action CourseAdvertisingDetailsAction;
        /// <summary>
        /// 获取首页Banner
        /// </summary>
        /// <param name="action"></param>
        /// <param name="isRest"></param>
        public static void GetMainBannerData(Action action = null, bool isRest = false)
        {
            // Clearing the flag first is what makes isRest force a fresh request even when banners
            // were already loaded.
            if (isRest)
            {
                isGetBannerData = false; 
            }

            // Cached path: the callback runs at once, in the same call, and no request is sent.
            if (isGetBannerData)
            {
                action?.Invoke();
                return;
            }

            new MessageData.ReqMainBannerMsg().Send().SetOnComplete((req) =>
            {
                MessageData.ReqMainBanner msg = req as MessageData.ReqMainBanner;

                // The banner data is stored before the flag is set, so a later cached call always
                // finds data in MainBannerData.
                GameData.Current().MainBannerData.Update(msg.data);

                isGetBannerData = true;

                action?.Invoke();
            }).SetOnFiled(() =>
            {
                // On failure the callback still runs, so callers continue whether or not banners
                // arrived. Clearing the flag makes the next call retry.
                isGetBannerData = false;
                action?.Invoke();
            });
        }
        
        /// <summary>
        /// 请求课程信息
        /// </summary>
        /// <param name="action"></param>
        public static void ReqMyCourseMsg(Action action)
        {
            // No failure handler is attached, so the action runs only when the request succeeds.
            new MessageData.ReqMyCourseMsg().Send().SetOnComplete((rsp) =>
            {
                MessageData.ReqMyCourse msg = rsp as MessageData.ReqMyCourse;
                // The reply's MyKeCheng list is wrapped in a MyCourseList because that is the
                // shape MyCouresDataList stores. The login flows below wrap their course list the
                // same way.
                MessageData.MyCourseList temp = new MessageData.MyCourseList();
                temp.Courses = msg.data.MyKeCheng;
                GameData.Current().MyCouresDataList.Update(temp);
                action?.Invoke();
            });
        }
        
        /// <summary>
        /// 获取分享的信息
        /// </summary>
        /// <param name="Category">分享的类别 </param>
        /// <param name="WhereLieBie">分享的位置</param>
        /// <param name="action"></param>
        public static void ReqGetShare(string Category,string WhereLieBie, Action action)
        {
            
            // The reply is not read or stored. Passing action to SetOnFiled means the caller
            // continues on both success and failure.
            new MessageData.ReqShareDataMsg(Category, WhereLieBie).Send().SetOnComplete((rsp) =>
            {
                action?.Invoke();
            }).SetOnFiled(action);
        }
        
        /// <summary>
        /// 请求所有的课程数据
        /// </summary>
        /// <param name="action"></param>
        public static void ReqAllCourseMsg(Action action)
        {
            // Once a non-empty course list has been received, the stored AllCouresData is reused
            // and the callback runs in the same call.
            if (IsReqAllCourseMsg)
            {
                action?.Invoke();
                return;
            }
       
            new MessageData.ReqAllCourseMsg().Send().SetOnComplete((rsp) =>
            {
                MessageData.ReqAllCourse msg = rsp as MessageData.ReqAllCourse;
                // The flag is only set when the list is present, so a reply without courses is
                // requested again next time. The Update below runs in either case.
                if (msg!=null && msg.data!= null && msg.data.KeCheng!=null)
                {
                    IsReqAllCourseMsg = true;
                }
                
                GameData.Current().AllCouresData.Update(msg.data);
                action?.Invoke();
            });
        }
        
        /// <summary>
        /// 课景点的课程详情
        /// </summary>
        /// <param name="courseid"></param>
        /// <param name="iszxcourse"></param>
        /// <param name="action"></param>
        public static void ReqMyBookInCourseMsg(string courseid,string iszxcourse, Action action)
        {
            // The cache is keyed by courseid and held inside MyBooksInCourse.data, which is read
            // by IsHaveBookInCourses and GetBooks.
            if (GameData.Current().MyBooksInCourse != null && GameData.Current().MyBooksInCourse.data != null  &&
                GameData.Current().MyBooksInCourse.data.IsHaveBookInCourses(courseid))
            {
                // On a cache hit the stored books for this course are pushed through Update, so
                // MyBooksInCourse now points at this course's data. No request is sent.
                MessageData.ReqMyBookInCourseJsonTypes.BooksData temp = GameData.Current().MyBooksInCourse.data.GetBooks(courseid);
                GameData.Current().MyBooksInCourse.Update(temp);
                action?.Invoke();
                return;
            }
        
            // Cache miss: iszxcourse is sent with the request but is not part of the cache key.
            new MessageData.ReqMyBookInCourseMsg(courseid, iszxcourse).Send().SetOnComplete((rsp) =>
            {
                MessageData.ReqMyBookInCourse msg = rsp as MessageData.ReqMyBookInCourse;

                GameData.Current().MyBooksInCourse.Update(msg.data);
                // After Update replaces the data with the reply, the reply's MyKeChengBook list is
                // recorded under courseid. The check above can then serve this course without a
                // request.
                GameData.Current().MyBooksInCourse.data.AddBooks(courseid, msg.data.MyKeChengBook);
                action?.Invoke();
            });
        }

        /// <summary>
        /// 课景点的阅读详情内容
        /// </summary>
        /// <param name="courseid"></param>
        /// <param name="bookid"></param>
        /// <param name="beginTime"></param>
        /// <param name="action"></param>
        public static void ReqBookInfoMsg(string courseid,string bookid,string beginTime, Action action)
        {
            // The cache is keyed by bookid only. A second call for the same book with a different
            // courseid or beginTime returns the stored info without asking the server.
            if (GameData.Current().BookInfo!=null && GameData.Current().BookInfo.data!=null &&  GameData.Current().BookInfo.data.IsHaveBookInfoInBooks(bookid))
            {
                
        
                // The cached entry is made current through Update, the same way a fresh reply
                // would be.
                MessageData.ReqBookInfoJsonTypes.BookInfosData temp = GameData.Current().BookInfo.data.GetBookInfo(bookid);
                GameData.Current().BookInfo.Update(temp);
                
                // Logs how many book entries are cached, read from BookInfoDic.
                LogUtils.Log(" bookinfos = 2  "+ GameData.Current().BookInfo.data.BookInfoDic.Count.ToString());
                action?.Invoke();
                return;
            }
            
            
            new MessageData.ReqBookInfoMsg(courseid,bookid, beginTime).Send().SetOnComplete((rsp) =>
            {
                MessageData.ReqBookInfo msg = rsp as MessageData.ReqBookInfo;

                GameData.Current().BookInfo.Update(msg.data);
                // The reply is stored under bookid so the cache check above hits on the next call
                // for this book.
                GameData.Current().BookInfo.data.AddBookInfos(bookid,msg.data);
                action?.Invoke();
            }).SetOnFiled((() =>
            {
                // On failure only an error is logged. The action is never invoked, so a caller
                // waiting on it does not continue.
                LogUtils.LogError("ReqBookInfoMsg is filed courseid = "+courseid+ "  bookid = "+ bookid);
            }));
        }

        /// <summary>
        /// 课景点的我的作业详情
        /// </summary>
        /// <param name="courseid"></param>
        /// <param name="bookid"></param>
        /// <param name="bookplanid"></param>
        /// <param name="action"></param>
        public static void ReqGetBookPlanStudyRenWuMsg(string courseid, string bookid,string bookplanid, Action action)
        {
            // The failure handler is empty, so on a failed request neither the action nor any
            // message runs.
            new MessageData.ReqGetBookPlanStudyZuoYeMsg(courseid,bookid,bookplanid).Send().SetOnComplete((rsp) =>
            {
                MessageData.ReqGetBookPlanStudyZuoYe msg = rsp as MessageData.ReqGetBookPlanStudyZuoYe;
                // Only a non-empty homework list is stored and passed on. A null or empty list
                // shows a toast instead, and the action is not called.
                if (msg.data.BookPlanStudyZuoYe!=null && msg.data.BookPlanStudyZuoYe.Count > 0)
                {
                    GameData.Current().GetBookPlanStudyRenWu.Update(msg.data);
                    action?.Invoke();
                }
                else
                {
                    Toast.Show("本视频没有作业");
                }

            }).SetOnFiled(() =>
            {

            });
        }

        /// <summary>
        /// 获取Token
        /// </summary>
        /// <param name="action"></param>
        public static void ReqGetTokenMsg(Action action)
        {
            // "0" is sent as the user id when no previous login has stored lastUserId. That value
            // is written by the login flows below.
            string lastuserid = "0";
            if (string.IsNullOrEmpty(SystemPrefs.Current().lastUserId)==false)
            {
                lastuserid = SystemPrefs.Current().lastUserId;
            }
            // Unity's device identifier is the fallback, replaced by the native UUID whenever the
            // native layer provides one.
            string UUID = UnityEngine.SystemInfo.deviceUniqueIdentifier;

            if (string.IsNullOrEmpty(Native.Current().UUID) == false)
            {
                UUID = Native.Current().UUID;
            }
    
            // The sign is built from the same two values sent next to it, in this order. Changing
            // either default also changes the sign.
            var Sing = AES.Encode(StringUtils.AddText(UUID, lastuserid));

            new MessageData.ReqGetTokenMsg(UUID,lastuserid, Sing).Send().SetOnComplete((req) =>
            {
                MessageData.ReqGetToken msg = req as MessageData.ReqGetToken;
                
                // The token is saved in Native before the action runs, so requests made from the
                // callback can use it.
                Native.Current().SetToken(msg.data.token);
                action?.Invoke();
            }).SetOnFiled(() =>
            {
                // On failure a confirm/cancel dialog is shown. Confirm calls this method again
                // with the same action, and this can repeat for as long as the user keeps
                // confirming. Cancel ends the flow without running the action.
                DialogBox.Show(DIALOG_BOTTON_TYPE.CONFIRM_CANCEL_IMG, (type, param) =>
                {
                    if (type ==  DIALOG_BOTTON_TYPE.CONFIRM)
                    {
                        ReqGetTokenMsg(action);
                    }
                },"温馨提醒","登录验证失败,请重新验证","确定","取消");
            });
        }

        /// <summary>
        /// 积分商城
        /// </summary>
        /// <param name="pageindex"></param>
        /// <param name="pagesize"></param>
        /// <param name="stuid"></param>
        /// <param name="action"></param>
        public static void ReqShoppingMallMsg(string pageindex,string pagesize,string stuid, Action action)
        {
            // The page values are passed as strings. The action runs on both success and failure,
            // with GetShoppingMall updated only on success.
            new MessageData.ReqShoppingMallMsg(pageindex,pagesize,stuid).Send().SetOnComplete((rsp) =>
            {
                MessageData.ReqShoppingMall msg = rsp as MessageData.ReqShoppingMall;
                GameData.Current().GetShoppingMall.Update(msg.data);
                action?.Invoke();
            }).SetOnFiled(action);
        }
        
        /// <summary>
        /// 取得积分商城物品收货地址接口
        /// </summary>
        /// <param name="stuid"></param>
        /// <param name="action"></param>
        public static void ReqShoppingAdress(string stuid, Action action)
        {
            // On success the address reply replaces GetShoppingAdress. On failure the action still
            // runs with whatever data was there before.
            new MessageData.ReqShoppingAddressMsg(stuid).Send().SetOnComplete((rsp) =>
            {
                MessageData.ReqShoppingAddress msg = rsp as MessageData.ReqShoppingAddress;
                GameData.Current().GetShoppingAdress.Update(msg.data);
                action?.Invoke();
            }).SetOnFiled(action);
        }
        
        
        /// <summary>
        /// 判断班级排名
        /// </summary>
        /// <param name="stuid"></param>
        /// <param name="action"></param>
        public static void ReqMyRank(string stuid,Action action)
        {
            // Rank is fetched at most once while GetMyRank.data is set. The stuid argument is not
            // checked, so a call for another student returns the data already held.
            if (GameData.Current().GetMyRank != null && GameData.Current().GetMyRank.data != null)
            {
                action?.Invoke();
                return;
            }
            
            new MessageData.ReqMyRankMsg(stuid).Send().SetOnComplete((rsp) =>
            {
                MessageData.ReqMyRank msg = rsp as MessageData.ReqMyRank;
                // Only reached when no rank data was held, so this is the first load for the
                // current GameData.
                GameData.Current().GetMyRank.Update(msg.data);
                action?.Invoke();
            }).SetOnFiled(action);

        }
        
        /// <summary>
        /// 作业详情
        /// </summary>
        /// <param name="stuid"></param>
        /// <param name="bookid"></param>
        /// <param name="action"></param>
        public static void ReqMyTaskDetail(string stuid,string bookid, Action action)
        {
            new MessageData.ReqTaskdetailsMsg(stuid,bookid).Send().SetOnComplete((rsp) =>
            {
                MessageData.ReqTaskdetails msg = rsp as MessageData.ReqTaskdetails;
                // The task detail reply replaces GetMyTakDetail. On failure the action runs with
                // the earlier contents unchanged.
                GameData.Current().GetMyTakDetail.Update(msg.data);
                action?.Invoke();
            }).SetOnFiled(action);
        }
        
        /// <summary>
        /// 点评接口
        /// </summary>
        /// <param name="bookplanid"></param>
        /// <param name="stuid"></param>
        /// <param name="sourcetype"></param>
        /// <param name="action"></param>
        public static void ReqMyEvaluation(string bookplanid,string stuid,string sourcetype, Action action)
        {
            new MessageData.ReqEvaluationMsg(bookplanid,stuid,sourcetype).Send().SetOnComplete((rsp) =>
            {
                MessageData.ReqEvaluation msg = rsp as MessageData.ReqEvaluation;
                // Stores the evaluation reply. The same action runs on failure, so callers should
                // not assume GetMyEvaluation matches this bookplanid.
                GameData.Current().GetMyEvaluation.Update(msg.data);
                action?.Invoke();
            }).SetOnFiled(action);
        }
        
        /// <summary>
        /// 排名界面接口
        /// </summary>
        /// <param name="stuid"></param>
        /// <param name="bookid"></param>
        /// <param name="action"></param>
        public static void ReqMyBookRanKing(string stuid,string bookid, Action action)
        {
            new MessageData.ReqBookRankingMsg(stuid,bookid).Send().SetOnComplete((rsp) =>
            {
                MessageData.ReqBookRanking msg = rsp as MessageData.ReqBookRanking;
                // Stores the book ranking reply. On failure the action still runs with the
                // previous ranking.
                GameData.Current().GetMyBookRanking.Update(msg.data);
                action?.Invoke();
            }).SetOnFiled(action);
        }

        /// <summary>
        /// 积分流水
        /// </summary>
        /// <param name="token"></param>
        /// <param name="action"></param>
        public static void ReqConsumption(string token, Action action)
        {
            new MessageData.ReqConsumptionMsg(token).Send().SetOnComplete((rsp) =>
            {
                MessageData.ReqConsumption msg = rsp as MessageData.ReqConsumption;
                // Stores the points history reply. The token argument is sent in the request body
                // and is not taken from Native.
                GameData.Current().GetConsumption.Update(msg.data);
                action?.Invoke();
            }).SetOnFiled(action);
        }

        /// <summary>
        /// 修改个人信息
        /// </summary>
        /// <param name="str"></param>
        /// <param name="action"></param>
        public static void ReqGetUsrInFo(string str, Action action)
        {
            // Only the request outcome matters here. The reply is not read, and the action runs on
            // both success and failure.
            new MessageData.ReqModifyingDataMsg(str).Send().SetOnComplete((rsp) =>
            {
                action?.Invoke();
            }).SetOnFiled(action);
        }
        
        /// <summary>
        /// 添加学校
        /// </summary>
        /// <param name="StrAddress"></param>
        /// <param name="SchoolName"></param>
        /// <param name="action"></param>
        public static void ReqAddSchool(string StrAddress, string SchoolName, Action action)
        {
            // Sends the address and school name. The reply is ignored, and the action runs on
            // either outcome.
            new MessageData.ReqAddSchoolMsg(StrAddress, SchoolName).Send().SetOnComplete((rsp) =>
            {
                action?.Invoke();
            }).SetOnFiled(action);
        }
        
        /// <summary>
        /// 分享任务领取学豆
        /// </summary>
        /// <param name="courseid"></param>
        /// <param name="ggid"></param>
        /// <param name="num"></param>
        /// <param name="action"></param>
        public static void ReqGetPeople(string courseid, string ggid, string num, Action action)
        {
            // The reply is ignored. The action runs whether or not the reward request succeeded.
            new MessageData.ReqGetRenShuMsg(courseid, ggid, num).Send().SetOnComplete((rsp) =>
            {
                action?.Invoke();
            }).SetOnFiled(action);
        }
        
        /// <summary>
        /// 消息中心
        /// </summary>
        /// <param name="action"></param>
        public static void ReqMessageCenter(Action action)
        {
            new MessageData.ReqSystemNotifyMsg().Send().SetOnComplete((rsp) =>
            {
                MessageData.ReqSystemNotify msg = rsp as MessageData.ReqSystemNotify;
                // Stores the notification list in GetMyMessage before the action runs.
                GameData.Current().GetMyMessage.Update(msg.data);
                action?.Invoke();
            }).SetOnFiled(action);
        }


        /// <summary>
        /// 更新阅读进度
        /// </summary>
        /// <param name="keyList"></param>
        /// <param name="valueList"></param>
        /// <param name="bookplanid"></param>
        /// <param name="stuid"></param>
        /// <param name="sourcetype"></param>
        /// <param name="score"></param>
        /// <param name="action"></param>
        public static void ReqStudentAnwser(List<string> keyList,List<JsonData> valueList,int bookplanid,int stuid,int sourcetype,string score,Action action)
        {
            // On success UILessonBooksWindow is told to refresh the item for
            // HotFixGlobal.LessonDetailParams.Book.ID, not for the bookplanid argument. That
            // lesson context must already be set. The action runs on both outcomes, but the
            // refresh only happens on success.
            new MessageData.ReqStudentAnswerMsg(keyList,valueList,bookplanid,stuid,sourcetype ,score).Send().SetOnComplete((rsp) =>
            {
                SolreLor.TSingleton<SolreLor.UIManager>.Singleton.SendMsg<UILessonBooksWindow>(UIWindowType.KEY_UPDATE_BOOKS_ITEM, HotFixGlobal.LessonDetailParams.Book.ID);
                action?.Invoke();
            }).SetOnFiled(action);
        }
        
        /// <summary>
        /// 获取学校信息
        /// </summary>
        /// <param name="StrAddress"></param>
        /// <param name="action"></param>
        public static void ReqGetSchool(string StrAddress,Action action)
        {
            // Stores the school lookup reply in GetMySchool. The action also runs on failure.
            new MessageData.ReqGetSchoolMsg(StrAddress).Send().SetOnComplete((rsp) =>
            {
                MessageData.ReqGetSchool msg = rsp as MessageData.ReqGetSchool;
                GameData.Current().GetMySchool.Update(msg.data);
                action?.Invoke();
            }).SetOnFiled(action);
        }
        /// <summary>
        /// 获取二维码
        /// </summary>
        /// <param name="action"></param>
        public static void ReqGetQRCodes(string url = "", Action action = null)
        {
            // url defaults to an empty string and action to null, so the method can be called with
            // no arguments.
            new MessageData.ReqGetQRCodeMsg(url).Send().SetOnComplete((rsp) =>
            {
                MessageData.ReqGetQRCode msg = rsp as MessageData.ReqGetQRCode;
                GameData.Current().GetQRCode.Update(msg.data);
                action?.Invoke();
            }).SetOnFiled(action);
        }
        
        /// <summary>
        /// 获取思维导图的二维码
        /// </summary>
        /// <param name="CourseId"></param>
        /// <param name="BookId"></param>
        /// <param name="action"></param>
        public static void ReqGetMindMapQRCodes(string CourseId,string BookId, Action action)
        {
            // Stores the mind-map QR code reply. The action runs on both outcomes.
            new MessageData.ReqGetMindMapQRCodeMsg(CourseId,BookId).Send().SetOnComplete((rsp) =>
            {
                MessageData.ReqGetMindMapQRCode msg = rsp as MessageData.ReqGetMindMapQRCode;
                GameData.Current().GetMindMapQRCode.Update(msg.data);
                action?.Invoke();
            }).SetOnFiled(action);
        }
        
        /// <summary>
        /// 请求课程的详情 
        /// </summary>
        /// <param name="ggid"></param>
        /// <param name="action"></param>
        public static void ReqLessonDetails(string ggid,Action action)
        {
            // The callback is saved before the request, because ReadJsonPicture receives only the
            // raw response text. The advertising id is sent as the form body.
            CourseAdvertisingDetailsAction = action; 
            ResManager.Instance.SendURLData(URLS.URL_HomePage_Advertisement, "AdvertisingId=" + ggid, ReadJsonPicture, true);
        }

        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="jobj"></param>
        public static void ReadJsonPicture(string jobj)
        {
            // A null or empty response leaves CourseAdvertisingDetails as it was and still
            // releases the waiting caller.
            if (string.IsNullOrEmpty(jobj))
            {
                CourseAdvertisingDetailsAction?.Invoke();
                return;
            }
            // LitJson maps the text directly onto ReqCourseAdvertisingDetails. Fields missing from
            // the JSON stay at their defaults.
            MessageData.ReqCourseAdvertisingDetails status = JsonMapper.ToObject<MessageData.ReqCourseAdvertisingDetails>(jobj);
            if (status==null)
            {
                CourseAdvertisingDetailsAction?.Invoke();
                return;
            }

            // Only the first entry is inspected. For example, data holding entries with SalesWay 1
            // then 2 clears the field, because the first entry's SalesWay is 1.
            if (status.data != null && status.data.Count > 0 && status.data[0].SalesWay == 2)
            {
                GameData.Current().CourseAdvertisingDetails= status; 
            }
            else
            {
                GameData.Current().CourseAdvertisingDetails = null; 
            }
            // The callback runs on every path through this method, after the field has been set,
            // cleared or left alone.
            CourseAdvertisingDetailsAction?.Invoke();
        }
         /// <summary>
        /// 请求精选课选课列表
        /// </summary>
        /// <param name="action"></param>
        public static void ReqGetAllBookMsg(Action action)
        {
            // No failure handler is attached, so the action runs only after
            // GetOptionalBookInfoList has been updated.
            new MessageData.ReqGetAllBookMsg().Send().SetOnComplete((rsp) =>
            {
                MessageData.ReqGetAllBook msg = rsp as MessageData.ReqGetAllBook;

                GameData.Current().GetOptionalBookInfoList.Update(msg.data);
                action?.Invoke();
            });
        }

        /// <summary>
        /// 选书
        /// </summary>
        /// <param name="bookid"></param>
        /// <param name="courseid"></param>
        /// <param name="action"></param>
        public static void ReqAddZxBookMsg(string bookid,string courseid, Action action)
        {
            new MessageData.ReqAddZxBookMsg(bookid,courseid).Send().SetOnComplete((rsp) =>
            {
                // The success toast and the action only happen on success. A failed request shows
                // nothing from here.
                Toast.Show( "选购成功");
                action?.Invoke();
            });
        }

        /// <summary>
        /// 通讯留言功能
        /// </summary>
        /// <param name="stuid"></param>
        /// <param name="content"></param>
        /// <param name="imgurl1"></param>
        /// <param name="imgurl2"></param>
        /// <param name="imgurl3"></param>
        /// <param name="action"></param>
        public static void ReqGetLeaveMessage(string stuid,string content,string imgurl1,string imgurl2,string imgurl3, Action action)
        {
            // Up to three image URLs are sent with the message text. The reply is ignored, and the
            // action runs only on success.
            new MessageData.ReqGetLeaveMessageMsg(stuid,content,imgurl1,imgurl2,imgurl3).Send().SetOnComplete((rsp) =>
            {
                action?.Invoke();
            });
        }

        /// <summary>
        /// 免费专区可以学习的视频
        /// </summary>
        /// <param name="action"></param>
        public static void ReqGetFreeStudy(string bookid,string bookplanid, Action action)
        {
            new MessageData.ReqFreeStudyMsg(bookid,bookplanid).Send().SetOnComplete((rsp) =>
            {
                // The reply is not stored. The action signals success only.
                action?.Invoke();
            });
        }

        /// <summary>
        /// 获取学习视频的数量
        /// </summary>
        /// <param name="courseid"></param>
        /// <param name="action"></param>
        public static void ReqGetFreeStudyNum(string courseid, Action action)
        {
            new MessageData.ReqFreeStudyNumMsg(courseid).Send().SetOnComplete((rsp) =>
            {
                // The reply is not stored here. Callers get no count from this method, only a
                // success signal.
                action?.Invoke();
            });
        }

        /// <summary>
        /// Stores the bookid of the previous homework-list request. -1 means no request has been
        /// made yet.
        /// </summary>
        private static int mCurrentIsMy=-1;
        /// <summary>
        /// 获取作业列表
        /// </summary>
        /// <param name="ismy"></param>
        /// <param name="courseid"></param>
        /// <param name="bookid"></param>
        /// <param name="bookplanid"></param>
        /// <param name="pagesize"></param>
        /// <param name="p"></param>
        /// <param name="action"></param>
        public static void ReqZuoyeListMsg(int ismy, int courseid, int bookid, int bookplanid, int pagesize, int p, Action<int> action)
        {
            if (mCurrentIsMy == -1)
            {
                // First call: the bookid is recorded and the existing list is kept.
                mCurrentIsMy = bookid;
            }
            else if(mCurrentIsMy!=bookid)
            {
                // Switching to another book clears the accumulated homework list, so pages from
                // the previous book are not mixed with the new ones.
                mCurrentIsMy = bookid;
                if (GameData.Current().GetHomeWorkList != null && GameData.Current().GetHomeWorkList.data != null)
                {
                    GameData.Current().GetHomeWorkList.data.Clear();
                }
            }
            
            // ismy, pagesize and p are only forwarded to the server. The list is not cleared
            // between pages of the same book, so pages accumulate.
            new MessageData.ReqZuoYeListMsg(ismy,courseid,bookid,bookplanid,pagesize,p).Send().SetOnComplete((rsp) =>
            {
                MessageData.ReqZuoYeList msg = rsp as MessageData.ReqZuoYeList;
                if (msg.data != null)
                {
                    if (msg.data.ZuoYeList != null && msg.data.ZuoYeList.Count > 0)
                    {
                        // Update stores the page, then AddHomeWorkList appends its entries to the
                        // running list. The callback receives 1 to say a page with items arrived.
                        GameData.Current().GetHomeWorkList.Update(msg.data);
                        GameData.Current().GetHomeWorkList.data.AddHomeWorkList(msg.data.ZuoYeList);
                        action?.Invoke(1);
                    }
                    else
                    {
                        // An empty page gives 0, for example when asking for a page past the last
                        // one. If msg.data is null the callback is not invoked at all.
                        action?.Invoke(0);
                    }
                }
            });
        }
            

        /// <summary>
        /// 课程页面上传作业
        /// </summary>
        /// <param name="courseid"></param>
        /// <param name="bookid"></param>
        /// <param name="bookplanid"></param>
        /// <param name="Category"></param>
        /// <param name="ZuoYeWenZi"></param>
        /// <param name="ZuoYeNeiRong1"></param>
        /// <param name="ZuoYeNeiRong2"></param>
        /// <param name="VoiceLen"></param>
        /// <param name="action"></param>
        public static void ReqZuoYeShangChuanMsg(string courseid, string bookid, string bookplanid, int Category, string ZuoYeWenZi, string ZuoYeNeiRong1,string ZuoYeNeiRong2,int VoiceLen, Action action)
        {
            // Category is converted to a string for the request, while VoiceLen is passed on as an
            // int.
            new MessageData.ReqZuoYeShangChuanMsg(courseid, bookid, bookplanid, Category.ToString(), ZuoYeWenZi, ZuoYeNeiRong1,ZuoYeNeiRong2, VoiceLen).Send().SetOnComplete((rsp) =>
            {
                action?.Invoke();
            });
        }
        /// <summary>
        /// 免费专区的文章类型列表
        /// </summary>
        /// <param name="action"></param>
        public static void ReqGetFreeZoneList(Action action)
        {
            new MessageData.ReqFreeZoneListMsg().Send().SetOnComplete((rsp) =>
            {
                MessageData.ReqFreeZoneList msg = rsp as MessageData.ReqFreeZoneList;
                // Stores the free-zone type list. With no failure handler, the action runs only on
                // success.
                GameData.Current().GetFreeZoneList.Update(msg.data);
                action?.Invoke();
            });
        }
        
        /// <summary>
        /// 获取专区里的文件
        /// </summary>
        /// <param name="action"></param>
        public static void ReqGetFreeZonePlan(string bookID,string mianfeitype, Action action)
        {
            new MessageData.ReqFreeZonePlanMsg(bookID,mianfeitype).Send().SetOnComplete((rsp) =>
            {
                MessageData.ReqFreeZonePlan msg = rsp as MessageData.ReqFreeZonePlan;
                // Stores the free-zone files for the given book and type. The action runs only on
                // success.
                GameData.Current().GetFreeZonePlan.Update(msg.data);
                action?.Invoke();
            });
        }
        
        
        /// <summary>
        /// 微信登陆请求
        /// </summary>
        /// <param name="openid"></param>
        /// <param name="loginType"></param>
        /// <param name="OnCallBack"></param>
        public static void ReqThreeLoginData(string openid, LOGINTYPE loginType, Action OnCallBack)
        {
            // The login type is sent as its int value. This handler and the one in
            // ReqBindLoginData follow the same steps.
            new MessageData.ReqWeChatLoginMsg(openid,((int)loginType)).Send().SetOnComplete((rsp) =>
            {
                MessageData.ReqWeChatLogin msg = rsp as MessageData.ReqWeChatLogin;
                // A reply that is not a ReqWeChatLogin shows a toast and stops. OnCallBack is not
                // run.
                if (msg == null)
                {
                    Toast.Show("登陆失败，请重新登陆");
                    return;
                }
                // A result of false shows the server's own message and ends the flow.
                if(!msg.data.result)
                {
                    Toast.Show(msg.msg);
                    return;
                }

                // The token is saved before the bind check, so it is stored even when the bind
                // window opens instead of finishing login.
                if (string.IsNullOrEmpty(msg.data.token)==false)
                {
                    Native.Current().SetToken(msg.data.token);
                }
                
                // When the server asks for a phone number, and this is not an iOS review build,
                // the bind window takes over with the callback, login type and openid. The profile
                // copy and UpdateAllSituation are skipped in that branch.
                if (msg.data.isneedmobile && HotFixGlobal.IsIOSReview == false)
                {
                    UIManager.Singleton.ShowWindow<UIBindWindow>(UIWindowType.UI_BIND_WINDOW,new BindLoginParam() {CallBack = OnCallBack ,LOGINTYPE=loginType,OpenId = openid});
                }
                else
                {
                    // The empty catch ignores any exception during the profile copy, so login
                    // still goes on to the isnew branch below.
                    try
                    {
                        // The course list is replaced only when the reply has courses. An empty
                        // list leaves the earlier list in place.
                        if (msg.data.MyKeCheng!=null && msg.data.MyKeCheng.Count>0)
                        {
                            GameData.Current().MyCouresDataList.Update(new MessageData.MyCourseList() {Courses = msg.data.MyKeCheng});
                        }
                        
                        // The profile is copied only when the reply has a user with a non-empty
                        // Id.
                        if (msg.data.UserInfo != null && string.IsNullOrEmpty(msg.data.UserInfo.Id) == false)
                        {
                            GameData.Current().UserInfoData.Update(msg.data.UserInfo);
                            GameDataManager.Instance.GetDefsData().StudentID = msg.data.UserInfo.Id;
                            Native.Current().SetToken(msg.data.token);
                            // ServerTime is set from the device's local clock, converted by
                            // ConvertDateTimeToUTC.
                            SystemTime.Current().ServerTime = SystemTime.Current().ConvertDateTimeToUTC(DateTime.Now);
                            SystemPrefs.Current().lastUserId = msg.data.UserInfo.Id.ToString();
                            SystemPrefs.Current().Sintegral = msg.data.UserInfo.JiFen.ToString(); 
                            // Saving lastUserId here is what lets ReqGetTokenMsg send this user's
                            // id on later launches.
                            SystemPrefs.Current().Save();
                            // The prefs object for this user id is loaded before the
                            // UserPrefs.Current writes that follow.
                            PrefsManager.Singleton.LoadObject<UserPrefs>(msg.data.UserInfo.Id.ToString());
                            // A null MyKeCheng list counts as zero books, so the rest of the
                            // profile copy still runs.
                            UserPrefs.Current(msg.data.UserInfo.Id).BookNumber = msg.data.MyKeCheng != null ? msg.data.MyKeCheng.Count : 0;
                            UserPrefs.Current(msg.data.UserInfo.Id).StudentIcon = msg.data.UserInfo.TouXiangImg;
                            LogUtils.Log("msg.data.UserInfo.StuName = "+msg.data.UserInfo.StuName);
                            UserPrefs.Current(msg.data.UserInfo.Id).StuName = msg.data.UserInfo.StuName;
                            UserPrefs.Current(msg.data.UserInfo.Id).Sex = msg.data.UserInfo.Sex;
                            UserPrefs.Current(msg.data.UserInfo.Id).SexGradGe = msg.data.UserInfo.NianJi;
                            UserPrefs.Current(msg.data.UserInfo.Id).Phone = msg.data.UserInfo.ShouJiHao;
                            UserPrefs.Current(msg.data.UserInfo.Id).BirthDay = msg.data.UserInfo.BirthDay;
                            UserPrefs.Current(msg.data.UserInfo.Id).GetTime = msg.data.UserInfo.ZhuCeShiJian;
                            UserPrefs.Current(msg.data.UserInfo.Id).XueXiaoMing = msg.data.UserInfo.XueXiaoMing;
                            UserPrefs.Current(msg.data.UserInfo.Id).isnew = msg.data.isnew;
                            UserPrefs.Current(msg.data.UserInfo.Id).BanName = msg.data.UserInfo.BanName;
                            // Saves the per-user prefs after all fields are written.
                            UserPrefs.Current(msg.data.UserInfo.Id).Save();
                            GameDataManager.Instance.UpdateDefsData(msg.data.UserInfo);
                        }

                    }
                    catch (Exception)
                    {
                    }
                    // A new user is sent to the register guide, which receives the callback, and
                    // the login window is hidden. A returning user's callback runs at once.
                    if (msg.data.isnew)
                    {
                        UIManager.Singleton.HideWindow(UIWindowType.UI_LOGININTERFACE_WINDOW,true);
                        UIManager.Singleton.ShowWindow<UIRegisterGuideWindow>(UIWindowType.UI_REGISTERGUIDE,new LoginParam() {CallBack = OnCallBack});
                    }
                    else
                    {
                        OnCallBack?.Invoke();
                        // Clearing the captured parameter means a second run of this handler would
                        // not invoke the callback again.
                        OnCallBack = null;
                    }

                    // The main windows are refreshed for both new and returning users, but not
                    // when the bind window was shown.
                    UpdateAllSituation();
                }
            });
        }

        
        /// <summary>
        /// 刷新主界面
        /// </summary>
        internal static void UpdateAllSituation()
        {
               // Each refresh step checks for null, so this does nothing for windows that are not
               // open.
               var   uiMainMenuTabWindow = UIManager.Singleton.GetWindow<UIMainMenuTabWindow>(UIWindowType.UI_MAIN_MENU_WINDOW);
                if (uiMainMenuTabWindow  != null)
                {
                    if (uiMainMenuTabWindow.mUIMinePanel != null)
                    {
                        // The mine panel is re-initialised and the reset event re-registered only
                        // when the panel exists.
                        uiMainMenuTabWindow.mUIMinePanel.InitData();
                        uiMainMenuTabWindow.InitResetEvent();
                    }
                }
                        
                UIMyInFoWindow myInFoWindow = UIManager.Singleton.GetWindow<UIMyInFoWindow>(UIWindowType.UI_MYINFO_WINDOW);
                if (myInFoWindow != null)
                {
                    // The personal info window is hidden, not refreshed.
                    myInFoWindow.Hide();
                }
                
                if (uiMainMenuTabWindow != null && uiMainMenuTabWindow.mUILessonDiscussPanel != null)
                {
                    // The discussion panel is refreshed only when both the main window and that
                    // panel exist.
                    uiMainMenuTabWindow.mUILessonDiscussPanel.UpdateUI();
                }
        }


        /// <summary>
        /// 绑定手机号
        /// </summary>
        /// <param name="openid"></param>
        /// <param name="mobile"></param>
        /// <param name="loginType"></param>
        /// <param name="OnCallBack"></param>
        public static void ReqBindLoginData(string openid, string mobile,LOGINTYPE loginType, Action OnCallBack, string icon="" , string nickname = "")
        {
            // icon and nickname default to empty strings. The rest of this flow matches
            // ReqThreeLoginData, with the reply read as ReqWeChatBind.
            new MessageData.ReqWeChatBindMsg(openid, mobile,((int)loginType),icon,nickname).Send().SetOnComplete((rsp) =>
            {
                MessageData.ReqWeChatBind msg = rsp as MessageData.ReqWeChatBind;
                // A reply of the wrong type shows the login-failed toast and stops. OnCallBack is
                // not run.
                if (msg == null)
                {
                    Toast.Show("登陆失败，请重新登陆");
                    return;
                }
                if(!msg.data.result)
                {
                    Toast.Show(msg.msg);
                    return;
                }

                if (string.IsNullOrEmpty(msg.data.token) == false)
                {
                    Native.Current().SetToken(msg.data.token);
                }
                
                // Even after binding, the server can still ask for a phone number, which opens the
                // bind window again with the same callback.
                if (msg.data.isneedmobile && HotFixGlobal.IsIOSReview == false)
                {
                    UIManager.Singleton.ShowWindow<UIBindWindow>(UIWindowType.UI_BIND_WINDOW,new BindLoginParam() {CallBack = OnCallBack ,LOGINTYPE=loginType,OpenId = openid});
                }
                else
                {
                    // Any exception in the profile copy is ignored here too, so the isnew branch
                    // below still runs.
                    try
                    {
                        if (msg.data.MyKeCheng!=null && msg.data.MyKeCheng.Count>0)
                        {
                            GameData.Current().MyCouresDataList.Update(new MessageData.MyCourseList() {Courses = msg.data.MyKeCheng});
                        }
                        
                        if (msg.data.UserInfo != null && string.IsNullOrEmpty(msg.data.UserInfo.Id) == false)
                        {
                            GameData.Current().UserInfoData.Update(msg.data.UserInfo);
                            GameDataManager.Instance.GetDefsData().StudentID = msg.data.UserInfo.Id;
                            Native.Current().SetToken(msg.data.token);
                            SystemTime.Current().ServerTime = SystemTime.Current().ConvertDateTimeToUTC(DateTime.Now);
                            SystemPrefs.Current().lastUserId = msg.data.UserInfo.Id.ToString();
                            SystemPrefs.Current().Sintegral = msg.data.UserInfo.JiFen.ToString(); 
                            // Saving lastUserId lets later token requests identify this user.
                            SystemPrefs.Current().Save();
                            PrefsManager.Singleton.LoadObject<UserPrefs>(msg.data.UserInfo.Id.ToString());
                            // As in the login flow, a null MyKeCheng counts as zero books.
                            UserPrefs.Current(msg.data.UserInfo.Id).BookNumber = msg.data.MyKeCheng != null ? msg.data.MyKeCheng.Count : 0;
                            UserPrefs.Current(msg.data.UserInfo.Id).StudentIcon = msg.data.UserInfo.TouXiangImg;
                            LogUtils.Log("msg.data.UserInfo.StuName = "+msg.data.UserInfo.StuName);
                            UserPrefs.Current(msg.data.UserInfo.Id).StuName = msg.data.UserInfo.StuName;
                            UserPrefs.Current(msg.data.UserInfo.Id).Sex = msg.data.UserInfo.Sex;
                            UserPrefs.Current(msg.data.UserInfo.Id).SexGradGe = msg.data.UserInfo.NianJi;
                            UserPrefs.Current(msg.data.UserInfo.Id).Phone = msg.data.UserInfo.ShouJiHao;
                            UserPrefs.Current(msg.data.UserInfo.Id).BirthDay = msg.data.UserInfo.BirthDay;
                            UserPrefs.Current(msg.data.UserInfo.Id).GetTime = msg.data.UserInfo.ZhuCeShiJian;
                            UserPrefs.Current(msg.data.UserInfo.Id).XueXiaoMing = msg.data.UserInfo.XueXiaoMing;
                            UserPrefs.Current(msg.data.UserInfo.Id).isnew = msg.data.isnew;
                            UserPrefs.Current(msg.data.UserInfo.Id).BanName = msg.data.UserInfo.BanName;
                            UserPrefs.Current(msg.data.UserInfo.Id).Save();
                            GameDataManager.Instance.UpdateDefsData(msg.data.UserInfo);
                        }

                    }
                    catch (Exception)
                    {
                    }
                    // New users go to the register guide with the callback. Returning users have
                    // the callback run once and then cleared.
                    if (msg.data.isnew)
                    {
                        UIManager.Singleton.HideWindow(UIWindowType.UI_LOGININTERFACE_WINDOW,true);
                        UIManager.Singleton.ShowWindow<UIRegisterGuideWindow>(UIWindowType.UI_REGISTERGUIDE,new LoginParam() {CallBack = OnCallBack});
                    }
                    else
                    {
                        OnCallBack?.Invoke();
                        OnCallBack = null;
                    }

                    // Refreshes the main windows after binding completes, in both isnew branches.
                    UpdateAllSituation();
                }
            });
        }
    }
}
