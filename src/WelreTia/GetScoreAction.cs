/*
 * Runs the score-fetch step of login. LocalCacheHit reloads the user's score from local storage
 * and reports true. Execute skips the fetch when FuncLimitedSetting.ScorFuncLimited is set;
 * otherwise it starts the fetch between two progress notifications. Execute reports exceptions
 * through NotifyException instead of throwing, and it returns true on every path. Cancel, Dispose
 * and Clear do nothing.
 */
using System;
using Zenmevio.Utils;

namespace WelreTia
{
    public sealed class GetScoreAction : LoginAction
    {
        public GetScoreAction(User user, ILoginListner listener)
            : base(user, listener)
        {
            _scoreHelp = new ScoreHelper(user);
        }

        public override LoginStage LoginStage
        {
            get { return LoginStage.GetScore; }
        }

        public override bool LocalCacheHit
        {
            get
            {
                // Reading this property reloads the local score every time it is read, so a read
                // is not free of side effects.
                this.User.ScoreInfo.loadScoreFromLocalStorage();
                return true;
            }
        }

        private ScoreHelper _scoreHelp;
        private const string errorMessage = "获取积分数据出现错误";

        public override bool Execute()
        {
            try
            {
                if (FuncLimitedSetting.ScorFuncLimited)
                {
                    return true;
                }

                NotifyMessage("开始获取积分数据");
                _scoreHelp.AsyncGetScore();
                NotifyMessage("获取积分数据结束");
            }
            catch (Exception e)
            {
                NotifyException(errorMessage, e);
            }
            return true;
        }

        public override void Cancel()
        {

        }

        public override void Dispose()
        {

        }

        public override void Clear()
        {

        }
    }
}
