/*
 * Holds a fixed description of how an amount is allocated: a method plus optional engagement
 * template, project template, activity and staff keys, all set at construction. IsComplete is
 * recomputed on every read from the method and the keys that method needs. MethodIsStandardBilling
 * classes the method without looking at any key.
 */
using System;

namespace TelveTro.Practice.Billing.Integration {
    public class AmountAllocationInfo {
        readonly AmountAllocationMethod _method;
        readonly int?                   _engagementTemplateKey;
        readonly int?                   _projectTemplateKey;
        readonly int?                   _activityKey;
        readonly int?                   _staffKey;

        public AmountAllocationInfo( AmountAllocationMethod method, int? engagementTemplateKey, int? projectTemplateKey, 
                                     int? activityKey, int? staffKey ) {
            _method                = method;
            _engagementTemplateKey = engagementTemplateKey;
            _projectTemplateKey    = projectTemplateKey;
            _activityKey           = activityKey;
            _staffKey              = staffKey;
        }

        public AmountAllocationMethod Method {
            get { return _method; }
        }

        /// <summary>
        /// Not cached: each read reruns EvaluateIsComplete, so for an unhandled method the getter
        /// itself throws.
        /// </summary>
        public bool IsComplete {
            get { return EvaluateIsComplete();}
        }

        public int? EngagementTemplateKey {
            get { return _engagementTemplateKey; }
        }

        public int? ProjectTemplateKey {
            get { return _projectTemplateKey; }
        }

        public int? ActivityKey {
            get { return _activityKey; }
        }
        
        public int? StaffKey {
            get { return _staffKey; }
        }

        /// <summary>
        /// True only for Partial and Complete, the same two methods that EvaluateIsComplete treats
        /// as complete whatever keys are set.
        /// </summary>
        public bool MethodIsStandardBilling {
            get { 
                var method = this.Method;
                return method == AmountAllocationMethod.Partial || method == AmountAllocationMethod.Complete;
            }
        }


        /// <summary>
        /// Progress and Adjustment need engagement template, activity and staff keys, and the
        /// project template key is never checked. For example, Progress with keys 4, null, 9 and 2
        /// is complete, but Progress without a staff key is not. Any other method value throws
        /// InvalidOperationException.
        /// </summary>
        bool EvaluateIsComplete() {
            switch ( _method ) {
                case AmountAllocationMethod.Progress:
                case AmountAllocationMethod.Adjustment:
                    return _engagementTemplateKey.HasValue
                        && _activityKey.HasValue
                        && _staffKey.HasValue;
                case AmountAllocationMethod.Partial:
                case AmountAllocationMethod.Complete:
                    return true;
                default:
                    throw new InvalidOperationException( "Amount allocation method is not handled.");			        
            }
        }
    }
}
