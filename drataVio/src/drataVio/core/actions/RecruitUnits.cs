/*
 * Recruits a number of units of one class from a button. On success, it reports the money spent
 * through the Firebase and Facebook analytics helpers.
 */
using System.Collections.Generic;
using System;

using drataVio.models;

using UnitClass = drataVio.models.UnitClass;

namespace drataVio.core.actions
{
    public class RecruitUnits : AbstractUserAction<DefaultResult>
    {
        private readonly UnitClass _unitClass;
        private readonly int _num;

        public RecruitUnits(ActionButton button, UnitClass clazz, int num) : base("recruitUnits", button)
        {
            // A negative count is rejected before any field is added; zero passes.
            if (num < 0)
            {
                throw new ArgumentException("num = " + num);
            }

            _unitClass = clazz;
            _num = num;

            AddField("class", clazz.ToString());
            AddField("num", num);
        }

        protected override void OnSuccess(DefaultResult result)
        {
            // The cost is the money cost of the class's first unit; the count goes into both
            // events separately, as the string parameter num.
            var costs = _unitClass.GetFirstUnit().costs.money;

            FirebaseHelper.FireSpendVirtualCurrency("money", costs, "recruitUnits", _unitClass.ToString(),
                new Dictionary<string, string>
                {
                    {"num", _num.ToString()}
                });

            FacebookHelper.FireSpendVirtualCurrencyMoney(costs, "recruitUnits", _unitClass.ToString(),
                new Dictionary<string, object>
                {
                    {"num", _num.ToString()}
                });
        }
    }
}
