/*
 * Prices a stay for one room class by turning stored rate rows into dated candidate ranges and
 * then choosing among them night by night. getRoomRateMatrix loads plain and derived rate rows.
 * getPermutationTable expands each row into windows that pass the rate's seasons, applies
 * version-one overrides, adds multi-part rows for stays longer than a rate's interval and appends
 * per-day override rows. It then walks each night and marks rows beaten by that night's chosen row
 * as deleted. getPermutationXML and getPermutations read the surviving rows from the cached
 * dSetRatePermu to emit XML or to feed a RateCalculator, whose first LowestRates entry BestRate
 * returns; a season cache, a reference counter and the override table are shared across these
 * steps.
 */
using System;
using System.Data;
using System.Collections;
using System.Data.SqlClient;
using System.Xml.Serialization;
using System.IO;
using System.Text;

using zenraLix;
using Microsoft.ApplicationBlocks.Data;
using braviRel;

namespace braviRel
{
	/// <summary>
	/// Each instance holds one stay query, and the tables it builds are kept in fields, so later
	/// calls on the same instance can reuse earlier results.
	/// </summary>
	public class RateEngine : taldeNiaBase
	{
		/// <summary>
		/// Arrival and departure; the nights priced are the whole days between them, so dateEnd
		/// itself is not priced and the last night is dateEnd minus one day.
		/// </summary>
		private DateTime dateStart;
		private DateTime dateEnd;
		private int adults;
		private int children;
		private int roomClassId;
		/// <summary>
		/// Kept as strings and converted with Convert.ToInt32 when sent as parameters; the shorter
		/// constructor leaves both at innConstants.DefaultIDMinusOneString.
		/// </summary>
		private string propertyID = innConstants.DefaultIDMinusOneString;
		private string clientID = innConstants.DefaultIDMinusOneString;

		/// <summary>
		/// Version-one override rows for the current matrix row; GetRateOverrideV1 fills it or
		/// merges into it, and getPermutationTable clears it after each matrix row.
		/// </summary>
		private DataTable DtRateOverrideV1 { get; set; }

        /// <summary>
        /// Rate rows from the last getRoomRateMatrix call; once set, getPermutationTable reuses
        /// them instead of querying again.
        /// </summary>
        DataTable tbRateMatrix;
		/// <summary>
		/// Season table from the latest season query, overwritten by every call to
		/// getRateSeasonInfo or getRateSeasonTable.
		/// </summary>
		DataTable tbRateSeason;
		/// <summary>
		/// Result of the last getPermutationTable run, read by getPermutationXML and
		/// getPermutations so both price the same rows.
		/// </summary>
		DataSet dSetRatePermu;
		/// <summary>
		/// Maps a rate id string to its active season rows, so a rate's seasons are queried once
		/// per permutation run rather than once per row.
		/// </summary>
		Hashtable HTSeasonObjects = new Hashtable();
		private int sourceId;
		private int ratePlanID;
		private string promoCode;
		/// <summary>
		/// Source of the reference that ties a multi-part row to its two rows in the rate-parts
		/// table; it only grows, so references stay distinct across runs on one instance.
		/// </summary>
		private int nextReferenceVal;
		/// <summary>
		/// First derived rate id whose seasons were cached; it stays zero until a derived row is
		/// seen.
		/// </summary>
		private int oldDerivedrateID;

		/// <summary>
		/// Leaves propertyID and clientID at their defaults; the longer overload sets them for a
		/// particular property and client.
		/// </summary>
		public RateEngine(DateTime dateStart, 
			DateTime dateEnd, 
			int adults, 
			int children, 
			int roomClassId, 
			int sourceId, 
			int ratePlanID,
			string promoCode,
			SqlConnection connBraviRel):base()
		{
			this.dateStart = dateStart;
			this.dateEnd = dateEnd;
			this.adults = adults;
			this.children = children;
			this.roomClassId = roomClassId;
			this.sourceId = sourceId;
			this.ratePlanID = ratePlanID;
			this.promoCode = promoCode;
			// Every stored-procedure call in this class runs on this connection.
			this.ConnBraviRel = connBraviRel;
		}

		public RateEngine(DateTime dateStart, 
			DateTime dateEnd, 
			int adults, 
			int children, 
			int roomClassId, 
			int sourceId, 
			int ratePlanID,
			string promoCode,
			string pPropertyID,
			string pClientID,
			SqlConnection connBraviRel)
			:this(dateStart, dateEnd, adults, children, roomClassId, sourceId, ratePlanID, promoCode, connBraviRel)
		{
			propertyID = pPropertyID;
			clientID = pClientID;
		}


		/// <summary>
		/// Rebuilds the permutation tables on every read instead of returning dSetRatePermu,
		/// although the rate matrix is reused once loaded.
		/// </summary>
		public DataSet RatePermutation
		{
			get
			{
				return getPermutationTable();		
			}
		}

		/// <summary>
		/// Builds from dSetRatePermu when a run has already happened, and otherwise runs
		/// getPermutationTable first.
		/// </summary>
		public string PermutationXML
		{
			get
			{
				return getPermutationXML();
			}
		}

        /// <summary>
        /// Runs the whole pipeline through a RateCalculator and returns its first lowest
        /// combination, or an empty CombinedRate when nothing could be priced.
        /// </summary>
        public CombinedRate BestRate
		{
			get
			{
				return getOptimizedRate();
			}
		}

		/// <summary>
		/// Returns null unless innUserContainer is set and UseRatesFrom is RoomRates or
		/// RateOverrides, so any other option, such as Mixed, yields no rate rows here.
		/// </summary>
		private DataTable getRoomRateMatrix()
		{
			DataSet ds = null;
            DataSet ds2 = null;
            if (innUserContainer != null)
            {
                if (innUserContainer.UseRatesFrom == innConstants.ratesCalculationOption.RoomRates |
                    innUserContainer.UseRatesFrom == innConstants.ratesCalculationOption.RateOverrides)
                {
                    ds = getRoomRateList();
                    // Plain and derived rates come from two procedures and are combined into one
                    // table, so later steps treat them alike.
                    ds2 = getDerivedRoomRateList();
                    if (ds.Tables.Count > 0 & ds2.Tables.Count > 0)
                    {
                        // Merge appends the derived rows into the plain table; when only the
                        // derived query returned a table that set is used alone, and when neither
                        // did the method returns null.
                        ds.Tables[0].Merge(ds2.Tables[0]);
                    }
                    else if (ds.Tables.Count == 0 & ds2.Tables.Count != 0)
                        ds = ds2; 

                    if (ds.Tables.Count == 0)
                        return null;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
            DataTable tb = ds.Tables[0];
			// Cached so that later reads of RatePermutation skip both queries.
			tbRateMatrix = tb;
			return tb;
		}

		/// <summary>
		/// Adds one result row per start night for a rate row, each covering rateInterval nights
		/// (or the whole stay when it is shorter), and only when every covered night falls in the
		/// rate's seasons. Example: days 5 and rateInterval 3 give three windows starting on nights
		/// 0, 1 and 2, each at effectiveAmount / 3 per night.
		/// </summary>
		private void getParentRows(int days, ref DataTable tb, DataRow row, DateTime dtStart)
		{
			DataColumnCollection columns = null;
			DataRow[] rowsSeason = null;
            DataRow[] rowsDerivedSeason = null;
			// Values are read through ToString and Convert, so a database null in these columns
			// makes the conversion throw.
			int rateId = Convert.ToInt32(row["rateId"].ToString());
			int rateInterval = Convert.ToInt32(row["rateInterval"].ToString());
			decimal amount = Convert.ToDecimal(row["amount"].ToString());
			int derivedrateId= Convert.ToInt32(row["derivedrateId"].ToString());
			decimal effectiveFlat = Convert.ToDecimal(row["effectiveAmount"].ToString())/rateInterval;

			// HTSeasonObjects is checked first, so repeated rows for the same rate share one
			// season query.
			if (HTSeasonObjects.ContainsKey(rateId.ToString()))
			{
				rowsSeason = (DataRow[])HTSeasonObjects[rateId.ToString()];
			}
			else
			{
				rowsSeason = getRateSeasonInfo(rateId, ref columns);
				HTSeasonObjects.Add(rateId.ToString(), rowsSeason);
			}

                // A derived row's own seasons are queried for every derived row, also when its
                // parent rate's seasons were cached; only the first derived rate id seen is also
                // stored, because oldDerivedrateID is set once and never reset.
                if (derivedrateId > 0)
                {
                    rowsDerivedSeason = getRateSeasonInfo(derivedrateId, ref columns);
                    if (oldDerivedrateID == 0)
                    {
                        oldDerivedrateID = derivedrateId;
                        HTSeasonObjects.Add(derivedrateId.ToString(), rowsDerivedSeason);
                    }
                }

			bool isLowest = row["lowestRate"] == DBNull.Value?false:(bool)row["lowestRate"];
			bool isProrated = row["isProrated"] == DBNull.Value?false:(bool)row["isProrated"];

			int dayCtr = 0;
			// Runs days - rateInterval + 1 times, and at least once, so a window only runs past
			// the stay when the stay is shorter than the interval.
			for(int j=0; j<(days - rateInterval + 1 <= 0? 1:days - rateInterval + 1);j++)
			{
				DataRow newRow = tb.NewRow();
				newRow["isLowest"] = row["lowestRate"] != DBNull.Value?(bool)row["lowestRate"]:false;
				// rateAmount is a per-night figure, which lets rows of different intervals be
				// compared night by night later on.
				newRow["rateAmount"] = Convert.ToDouble(row["effectiveAmount"].ToString())/rateInterval;
				newRow["delete"] = false;
				newRow["rateId"] = rateId;
				// A null reference marks a single-part row; multi-part rows from getRatePartRows
				// carry a reference instead.
				newRow["reference"] = DBNull.Value;
				newRow["derivedrateId"] = row["derivedrateId"];
				newRow["invRate"] = 1;
                

				DateTime startDate = dtStart.AddDays(dayCtr);
				newRow["startDate"] = startDate.Date;
				
				// Checks each covered night. A derived row needs the night in both its parent
				// rate's seasons and its own seasons, while a plain row needs only its own. The
				// first night outside a season nulls rateAmount and stops the check.
				for(int i=0; i<(days<rateInterval?days:rateInterval); i++)
				{
					DateTime datenow = dtStart.AddDays(i + dayCtr);

					if(row["derivedrateId"].ToString() != "0" &&
						row["derivedrateId"] != null &&
						row["derivedrateId"].ToString() != string.Empty)
					{
						if(fallIntoDerivedSeason(rowsSeason, datenow, rowsDerivedSeason))
						{
							continue;
						}
						else
						{
							newRow["rateAmount"] = DBNull.Value;
							break;
						}
					}
					else
					{
						if(fallIntoSeason(rowsSeason, datenow))
						{
							continue;
						}
						else
						{
							newRow["rateAmount"] = DBNull.Value;
							break;
						}
					}
				}

				// A row whose amount was nulled is not added, so a window with any off-season
				// night produces no row.
				if(newRow["rateAmount"] != DBNull.Value)
				{
					// When the stay is shorter than the interval, the window is trimmed to the
					// stay and the full effectiveAmount is spread over those nights. Example: days
					// 2 and rateInterval 7 give one 2-night row at effectiveAmount / 2.
					if(days < rateInterval)
					{
						newRow["endDate"] = startDate.AddDays(days - 1).Date;
						newRow["rateAmount"] = Convert.ToDouble(row["effectiveAmount"].ToString())/days;
						tb.Rows.Add(newRow);
					}
					else
					{
						newRow["endDate"] = startDate.AddDays(rateInterval - 1).Date;
						tb.Rows.Add(newRow);
					}
				}
				dayCtr++;
			}
		}

		/// <summary>
		/// Only single-night rates take version-one overrides. Plain rates use the overrides
		/// already loaded for ratePlanID. Derived rates also load their parent plan's overrides, so
		/// a night with no override of its own can fall back to the parent's, adjusted by the
		/// derived offset.
		/// </summary>
		private void ApplyRateOverrideV1(DataRow row, ref DataTable tb)
		{
            if (Convert.ToInt32(row["rateInterval"]) != 1)
            {
                return;
            }
            int rateID = Convert.ToInt32(row["rateId"]);
            int derivedID = Convert.ToInt32(row["derivedrateId"]);
            if (rateID > 0 && derivedID == 0)
            {
                foreach (DataRow drRate in tb.Select(string.Format("rateId ={0}", rateID)))
                {
                    CalculateOverRiddenRate(row, drRate, null);
                }
            }
            if (derivedID > 0)
            {
                // The first row of the rate detail supplies the offset, whether that offset is a
                // percent, and the parent plan.
                var DsRateDetails = this.GetRateDetails(derivedID);   
                var derivedAmount = Convert.ToDecimal(DsRateDetails.Tables[0].Rows[0]["derivedOffsetAmount"]);
                var derivedIsPercent = Convert.ToBoolean(DsRateDetails.Tables[0].Rows[0]["derivedIsPercent"]);
                var derivedFromRatePlanId = Convert.ToInt32(DsRateDetails.Tables[0].Rows[0]["derivedFromRatePlanID"]);
                var objDeriveRate = new DerivedRate
                {
                    DeriveRateId = derivedID,
                    DerivedOffsetAmount = derivedAmount,
                    DerivedIsPercent = derivedIsPercent,
                    DerivedFromRatePlanId = derivedFromRatePlanId
                };
                // Merges the parent plan's override rows into DtRateOverrideV1 alongside those for
                // ratePlanID.
                GetRateOverrideV1(derivedFromRatePlanId);
                // Rows are matched by both derived id and rate id, so a derived rate's overrides
                // touch only its own windows.
                foreach (DataRow drRate in tb.Select(string.Format("derivedrateId='{0}' and rateId ={1}", derivedID, rateID)))
                {
                    CalculateOverRiddenRate(row, drRate, objDeriveRate);
                }
            }
		}

        

		/// <summary>
		/// Replaces a result row's amount with an override price for its start date. The price is
		/// the base rate, plus charges for adults beyond maxAdults, plus charges for the remaining
		/// persons beyond maxPersons, plus the matrix row's componentAmount.
		/// </summary>
		private void CalculateOverRiddenRate(DataRow row, DataRow drRate, DerivedRate deriveRate)
		{
			if (DtRateOverrideV1?.Rows.Count == 0)
			{
				return;
			}
			// An override for ratePlanID itself wins; only when none exists is the parent plan
			// tried for a derived rate.
			string expression = string.Format("DateEffective='{0}' and RatePlanID={1}", drRate["startDate"], ratePlanID);
			DataRow[] result = DtRateOverrideV1.Select(expression);
			bool fromDerivedRates = false;
			if (result.Length == 0 && deriveRate?.DeriveRateId > 0)
			{
				expression = string.Format("DateEffective='{0}' and RatePlanID={1}",
					drRate["startDate"], deriveRate.DerivedFromRatePlanId);
				result = DtRateOverrideV1.Select(expression);
				fromDerivedRates = true;
			}
			if (result.Length != 0)
			{
				var maxAdults = Convert.ToInt32(row["maxAdults"]);
				var extraPersons = Convert.ToInt32(row["maxPersons"]) - maxAdults;
				var componentAmount = Convert.ToDecimal(row["componentAmount"]);
				var extraAdults = adults - maxAdults > 0 ? adults - maxAdults : 0;
				// extraChildren counts persons above maxPersons who are not already counted as
				// extra adults. Example: maxAdults 2, maxPersons 4, 3 adults and 3 children give
				// extraAdults 1 and extraChildren 6 - 4 - 1 = 1.
				var extraChildren = adults + children - (maxAdults + extraPersons) - extraAdults;
				drRate["RateOverrideIdV1"] = Convert.ToInt32(result[0]["RateOverrideId"]);
				var baseRate = Convert.ToDecimal(result[0]["BaseRate"]);
				decimal adultsAdditional = Convert.ToDecimal(result[0]["AdultAdditional"]);
				decimal childAdditional = Convert.ToDecimal(result[0]["ChildAdditional"]);
				if (fromDerivedRates)
				{
					// A price taken from the parent plan keeps RateOverrideIdV1 at zero, so
					// getPermutationTable treats the row like a normal rate and uses its real
					// seasons.
					drRate["RateOverrideIdV1"] = 0;
					// A percent offset scales each part (90 turns 100 into 90), and a flat offset
					// is added to each part, so the extra-person charges shift as well.
					baseRate = deriveRate.DerivedIsPercent
						? baseRate * deriveRate.DerivedOffsetAmount / 100
						: baseRate + deriveRate.DerivedOffsetAmount;
					adultsAdditional = deriveRate.DerivedIsPercent
						? adultsAdditional * deriveRate.DerivedOffsetAmount / 100
						: adultsAdditional + deriveRate.DerivedOffsetAmount;
					childAdditional = deriveRate.DerivedIsPercent
						? childAdditional * deriveRate.DerivedOffsetAmount / 100
						: childAdditional + deriveRate.DerivedOffsetAmount;
				}
				// A negative extraChildren adds nothing. Example: base 100, adult extra 20, child
				// extra 10 and component 5, with the counts above, give 100 + 20 + 10 + 5 = 135.
				var calculatedRate = baseRate + (extraAdults * adultsAdditional) + (extraChildren > 0 ? extraChildren * childAdditional : 0);
				drRate["rateAmount"] = calculatedRate + componentAmount;
			}
		}

        /// <summary>
        /// Adds longer rows for a rate whose interval is shorter than the stay. Each existing
        /// window of the rate is extended by j nights, and the price is split into a first part of
        /// rateInterval nights and a second part of j nights. Both parts are stored in tbRateParts
        /// under a shared reference.
        /// </summary>
        private void getRatePartRows(int days, ref DataTable tb, DataRow row, DateTime dtStart, ref DataTable tbRateParts)
		{
			DataColumnCollection columns = null;
			DataRow[] rowsSeason = null;
			int rateId = Convert.ToInt32(row["rateId"].ToString());
			int rateInterval = Convert.ToInt32(row["rateInterval"].ToString());
			decimal amount = Convert.ToDecimal(row["amount"].ToString());
			decimal effectiveProrate = Convert.ToDecimal(row["effectiveProrateAmount"].ToString());

			if (HTSeasonObjects.ContainsKey(rateId.ToString()))
			{
				rowsSeason = (DataRow[])HTSeasonObjects[rateId.ToString()];
			}
			else
			{
				rowsSeason = getRateSeasonInfo(rateId, ref columns);
				HTSeasonObjects.Add(rateId.ToString(), rowsSeason);
			}
			bool isLowest = row["lowestRate"] == DBNull.Value?false:(bool)row["lowestRate"];
			bool isProrated = row["isProrated"] == DBNull.Value?false:(bool)row["isProrated"];

			// The Select result is fixed before the loop, so rows added here are not extended
			// again in the same call.
			foreach(DataRow rowOrig in tb.Select("rateId = " + rateId))
			{
				DateTime origDate = Convert.ToDateTime(rowOrig["startDate"].ToString());
				TimeSpan timeElapsed = origDate.Date - dtStart.Date;

				int daysElapsed = Convert.ToInt32(timeElapsed.TotalDays);

				// j runs up to the nights left after the window. Example: days 10, rateInterval 7
				// and a window starting on the first night give daysElapsed 0 and j from 1 to 3.
				for(int j=1; j<=(days-(daysElapsed + rateInterval)); j++)
				{
					DataRow[] origInfo = null;

					origInfo = rowsSeason;

					// Each j tests the single night endDate + j against the rate's seasons.
					bool fallIntoSeason = this.fallIntoSeason(origInfo, Convert.ToDateTime(rowOrig["endDate"].ToString()).AddDays(j).Date);

					// j must stay below rateInterval, so the second part is always shorter than a
					// full interval.
					if(fallIntoSeason && j < rateInterval)
					{
						DataRow newRow = tb.NewRow();
						newRow["isLowest"] = row["lowestRate"] != DBNull.Value?(bool)row["lowestRate"]:false;
						newRow["rateAmount"] = Convert.ToDouble(row["effectiveAmount"].ToString())/rateInterval;
						newRow["delete"] = false;
						newRow["rateId"] = rateId;
                        
						// The new reference links this row to both part rows added below.
						nextReferenceVal++;

						newRow["startDate"] = rowOrig["startDate"];
						newRow["endDate"] = Convert.ToDateTime(rowOrig["endDate"].ToString()).AddDays(j).Date;
						newRow["reference"] = nextReferenceVal;
						newRow["derivedrateId"] = row["derivedrateId"];
						newRow["invRate"] = 1;

						tb.Rows.Add(newRow);

                        DataRow newPartRow = tbRateParts.NewRow();
						newPartRow["rateId"] = newRow["rateId"];
						newPartRow["reference"] = nextReferenceVal;
						newPartRow["rateAmount"] = Convert.ToDouble(newRow["rateAmount"].ToString());
						// The first part covers nights 1 to rateInterval at the parent window's
						// per-night amount.
						newPartRow["startingday"] = 1;
						newPartRow["noOfDays"] = rateInterval;
						newPartRow["delete"] = false;
						newPartRow["derivedrateId"] = newRow["derivedrateId"];
						newRow["invRate"] = 1;

						tbRateParts.Rows.Add(newPartRow);

						newPartRow = tbRateParts.NewRow();
						newPartRow["rateId"] = newRow["rateId"];
						newPartRow["reference"] = nextReferenceVal;
						// The second part starts on night rateInterval + 1 and lasts j nights. A
						// prorated rate uses effectiveProrateAmount; otherwise the amount is
						// effectiveAmount / j, which with j 2 is effectiveAmount / 2.
						if(!isProrated)
						{
							newPartRow["rateAmount"] = Convert.ToDouble(row["effectiveAmount"].ToString())/j;
						}
						else
						{
							newPartRow["rateAmount"] = Convert.ToDouble(row["effectiveProrateAmount"].ToString());
						}
						newPartRow["startingday"] = rateInterval + 1;
						newPartRow["noOfDays"] = j;
						newPartRow["delete"] = false;
						newPartRow["derivedrateId"] = newRow["derivedrateId"];
						newRow["invRate"] = 1;

						tbRateParts.Rows.Add(newPartRow);
					}
				}
			}
		}

		/// <summary>
		/// Returns the season and rate permutations in a structured dataset format
		/// to be parse in the client side
		/// and then into XML format that can be submitted to the rate engine dll
		/// </summary>
		private DataSet getPermutationTable()
		{
			// Uses the cached rate matrix when present; a null matrix still yields the two empty
			// result tables.
			DataTable tb = tbRateMatrix == null?getRoomRateMatrix():tbRateMatrix;

			DateTime dtStart = dateStart;
			DateTime dtEnd = dateEnd;

			TimeSpan elapsedTime = dateEnd-dateStart;
			// Whole days between arrival and departure, which is the number of nights to price.
			int days = elapsedTime.Days;

			// Holds the candidate ranges; delete marks rows that lose to a night's chosen row, and
			// reference links a row to its parts.
			DataTable tbRateMatrixResult = new DataTable();
			tbRateMatrixResult.Columns.Add("isLowest",typeof(bool));
			tbRateMatrixResult.Columns.Add("rateAmount",typeof(decimal));
			tbRateMatrixResult.Columns.Add("reference",typeof(int));
			tbRateMatrixResult.Columns.Add("delete",typeof(bool));
			tbRateMatrixResult.Columns.Add("rateId",typeof(int));
			tbRateMatrixResult.Columns.Add("startDate",typeof(DateTime));
			tbRateMatrixResult.Columns.Add("endDate",typeof(DateTime));
			tbRateMatrixResult.Columns.Add("derivedrateId",typeof(int));
			tbRateMatrixResult.Columns.Add("invRate",typeof(int));
			tbRateMatrixResult.Columns.Add("RateOverrideIdV1", typeof(int));

			// Holds the parts of multi-part rows, joined to result rows by reference.
			DataTable tbRatePartsResult = new DataTable();
			tbRatePartsResult.Columns.Add("rateId", typeof(int));
			tbRatePartsResult.Columns.Add("rateAmount",typeof(decimal));
			tbRatePartsResult.Columns.Add("reference",typeof(int));
			tbRatePartsResult.Columns.Add("startingday",typeof(int));
			tbRatePartsResult.Columns.Add("noOfDays",typeof(int));
			tbRatePartsResult.Columns.Add("delete",typeof(bool));
			tbRatePartsResult.Columns.Add("derivedrateId",typeof(int));
			tbRatePartsResult.Columns.Add("invRate",typeof(int));

			if(tb != null)
			{
				for(int rowCtr=0; rowCtr < tb.Rows.Count; rowCtr++)
				{
					DataRow row = tb.Rows[rowCtr];
					int rateInterval = Convert.ToInt32(row["rateInterval"].ToString());
					bool isProrated = row["isProrated"] == DBNull.Value?false:(bool)row["isProrated"];
					// ApplyRateOverrideV1 finds rows by rateId in the whole result table, so it
					// has to run after getParentRows has added this row's windows.
					this.getParentRows(days, ref tbRateMatrixResult, tb.Rows[rowCtr], dtStart);
					// tb is non-null only after getRoomRateMatrix has found innUserContainer set.
					if (innUserContainer.UseRatesFrom == innConstants.ratesCalculationOption.RateOverrides)
					{
						GetRateOverrideV1(ratePlanID);
						ApplyRateOverrideV1(row, ref tbRateMatrixResult);
					}
					if(days > rateInterval && rateInterval > 1)
					{
						this.getRatePartRows(days, ref tbRateMatrixResult, tb.Rows[rowCtr], dtStart, ref tbRatePartsResult);
					}
					// Clears the rows but keeps the table, so the next GetRateOverrideV1 merges
					// into an empty table and one row's overrides never reach the next row.
					DtRateOverrideV1?.Clear();
				}
			}

			DataSet dsRatOverride = null;
            bool bIsOverride = false;
            if (innUserContainer != null)
            {
                // Override rows are added for RateOverrides and Mixed; each covers a single stay
                // date, is flagged lowest and carries invRate 0.
                if (innUserContainer.UseRatesFrom == innConstants.ratesCalculationOption.RateOverrides ||
                    innUserContainer.UseRatesFrom == innConstants.ratesCalculationOption.Mixed)
                {

                    dsRatOverride = getRateOverrideList();
                    if (dsRatOverride.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow rOve in dsRatOverride.Tables[0].Rows)
                        {
                            DataRow newRowOverride = tbRateMatrixResult.NewRow();
                            newRowOverride["isLowest"] = true;
                            newRowOverride["rateAmount"] = rOve["amount"];
                            newRowOverride["reference"] = DBNull.Value;
                            newRowOverride["delete"] = false;
                            newRowOverride["rateId"] = rOve["rateID"];
                            newRowOverride["startDate"] = rOve["dateStay"];
                            newRowOverride["endDate"] = rOve["dateStay"];
                            newRowOverride["derivedrateId"] = 0;
                            newRowOverride["invRate"] = 0;

                            tbRateMatrixResult.Rows.Add(newRowOverride);
                        }
                        // Makes the nightly loop take that night's override amount directly
                        // whenever one exists.
                        bIsOverride = true;
                    }
                }
            }

			DataSet ds = new DataSet();

			// One pass per night, from arrival up to but not including departure.
			for(DateTime date = Convert.ToDateTime(dateStart.ToString()).Date; date < Convert.ToDateTime(dateEnd.ToString()).Date; date = date.AddDays(1))
			{
				// Candidates are rows flagged lowest, not yet deleted and covering the night.
				string minRateFilter = "isLowest = true and delete=false and startDate <= '" + date + "' and endDate >= '" + date + "'";
				object minAmount = DBNull.Value;

				if(bIsOverride)
				{
					var maxRowRateOverride = dsRatOverride.Tables[0].Select("dateStay = '" + date + "'");

					if (maxRowRateOverride.Length != 0)
					{
						minAmount = maxRowRateOverride[0]["amount"];
					}
					else
					{
						// MAX picks the highest candidate amount for the night; a night with no
						// candidate gives null and is skipped.
						minAmount = tbRateMatrixResult.Compute("MAX(rateAmount)", minRateFilter);
					}
				}
				else
				{
					minAmount = tbRateMatrixResult.Compute("MAX(rateAmount)", minRateFilter);
				}
				if(minAmount != DBNull.Value)
				{                   
					DataColumnCollection columns = null;
					// The first row with that amount becomes the night's chosen row; its rate,
					// derived id, invRate and override id drive the deletion below.
					DataRow[] minRows = tbRateMatrixResult.Select("rateAmount = " + (decimal)minAmount + "and " + minRateFilter);

					decimal minRateAmount = (decimal)minRows[0]["rateAmount"];
					int minRateId = (int)minRows[0]["rateId"];
					int minDerivedrateId = (int)minRows[0]["derivedrateId"];
					int minInvRate = (int)minRows[0]["invRate"];
					int minRateOverrideIdV1 = 0;
					int.TryParse(minRows[0]["RateOverrideIdV1"].ToString(), out minRateOverrideIdV1);

					DataRow[] rowsMinRateSeason;

					// A plain inventory row with no version-one override uses its rate's real
					// seasons.
					if (minInvRate == innConstants.DEFAULTIDONE && minRateOverrideIdV1 == 0)
					{
						if (HTSeasonObjects.ContainsKey(minRateId.ToString()))
						{
							rowsMinRateSeason = (DataRow[])HTSeasonObjects[minRateId.ToString()];
						}
						else
						{
							rowsMinRateSeason = getRateSeasonInfo(minRateId, ref columns);
							HTSeasonObjects.Add(minRateId.ToString(), rowsMinRateSeason);
						}
					}
					else
					{
						// Otherwise a single synthetic season is built on the season table's
						// columns, queried with rate id -1. It covers only the chosen row's start
						// date, on every weekday.
						DataTable tbOver = getRateSeasonTable(-1, ref columns);
						DataRow rowRateOver = tbOver.NewRow();
						rowRateOver[(int)ERateSeason.Rate] = 1;
						rowRateOver[(int)ERateSeason.Property] = this.propertyID;
						rowRateOver[(int)ERateSeason.Name] = "Rate Override Season";
						rowRateOver[(int)ERateSeason.DateStart] = minRows[0]["startDate"];
						rowRateOver[(int)ERateSeason.DateEnd] = minRows[0]["startDate"];
						rowRateOver[(int)ERateSeason.Sunday] = true;
						rowRateOver[(int)ERateSeason.Monday] = true;
						rowRateOver[(int)ERateSeason.Tuesday] = true;
						rowRateOver[(int)ERateSeason.Wednesday] = true;
						rowRateOver[(int)ERateSeason.Thursday] = true;
						rowRateOver[(int)ERateSeason.Friday] = true;
						rowRateOver[(int)ERateSeason.Saturday] = true;
						rowRateOver[(int)ERateSeason.Active] = 1;
						rowRateOver[(int)ERateSeason.Status] = 127;
						rowRateOver[(int)ERateSeason.Description] = "Active";
						rowRateOver[(int)ERateSeason.RateSeasonID] = "1";
						rowRateOver[(int)ERateSeason.RateName] = "Rate Override";
						tbOver.Rows.Add(rowRateOver);
						rowsMinRateSeason = tbOver.Select("active = 1");
					}                    

					// The days walked run from the earliest start to the latest end of all rows
					// that share the chosen rate and derived id.
					object minStartDate = tbRateMatrixResult.Compute("MIN(startDate)", "rateId = " + minRateId + " and derivedrateId = " + minDerivedrateId);
					object maxEndDate = tbRateMatrixResult.Compute("MAX(endDate)", "rateId = " + minRateId + " and derivedrateId = " + minDerivedrateId);

					for(DateTime startDate = Convert.ToDateTime(minStartDate.ToString()).Date; startDate <= Convert.ToDateTime(maxEndDate.ToString()).Date; startDate = startDate.AddDays(1))
					{
						DataRow[] rowsAll = null;
                        // When the chosen row has invRate DEFAULTIDONE, only other rate and
                        // derived combinations with invRate 1 are compared. Otherwise the same
                        // combination with invRate 1 is compared too, and so are rows that differ
                        // in both ids, whatever their invRate.
                        if (minInvRate == innConstants.DEFAULTIDONE)
                            rowsAll = tbRateMatrixResult.Select("((delete = false and rateID <> " + minRateId + " and derivedrateId = " + minDerivedrateId  + " and invRate = 1) or  " +
							                         "( delete = false and rateID = " + minRateId + " and derivedrateId <> " + minDerivedrateId  + " and invRate = 1 )  or " +
							                         " ( delete = false and rateID <> " + minRateId + " and derivedrateId <> " + minDerivedrateId + " and invRate = 1 ))");
						else
							rowsAll = tbRateMatrixResult.Select("((delete = false and rateID <> " + minRateId + " and derivedrateId = " + minDerivedrateId  + " and invRate = 1) or  " +
							                                    "( delete = false and rateID = " + minRateId + " and derivedrateId <> " + minDerivedrateId  + " and invRate = 1 )  or " +
                                                                "( delete = false and rateID = " + minRateId + " and derivedrateId = " + minDerivedrateId + " and invRate = 1  )  " +
							                                    "or ( delete = false and rateID <> " + minRateId + " and derivedrateId <> " + minDerivedrateId + " ))");

						foreach(DataRow rowAll in rowsAll)
						{
							// A row is a deletion candidate when it costs no more than the chosen
							// amount, or when the chosen row has invRate DEFAULTIDZERO, and when
							// it also covers the current day.
							if(Convert.ToDecimal(rowAll["rateAmount"].ToString()) <= minRateAmount || minInvRate == innConstants.DEFAULTIDZERO)
							{
								if(Convert.ToDateTime(rowAll["startDate"].ToString()).Date <= startDate)
								{
									if(Convert.ToDateTime(rowAll["endDate"].ToString()).Date >= startDate)
									{
										TimeSpan daysOverlap = Convert.ToDateTime(rowAll["endDate"].ToString()).Date  - Convert.ToDateTime(rowAll["startDate"].ToString()).Date;
										int daysCount = Convert.ToInt32(daysOverlap.TotalDays);
										bool blnOktoDelete = true;

										// The row is deleted if any night of its own range falls
										// in the chosen season; blnOktoDelete turns false on the
										// first such night.
										for(int i=0; i<= daysCount;i++)
										{
											if(this.fallIntoSeason(rowsMinRateSeason, Convert.ToDateTime(rowAll["startDate"].ToString()).Date.AddDays(i)))
											{
												blnOktoDelete = false;
												break;
											}
										}

										if(!blnOktoDelete)
										{
											rowAll["delete"] = true;
											// Deleting a multi-part row also deletes its parts,
											// found by rate, reference and derived id.
											if(rowAll["reference"] != DBNull.Value)
											{
												DataRow[] rowsRatePart2 = tbRatePartsResult.Select("rateId = " + rowAll["rateId"] + " and " +
												                                                    "reference = " + rowAll["reference"] + 
                                                                                                    " and derivedrateId = " + rowAll["derivedrateId"]);

												foreach(DataRow rowRatePart in rowsRatePart2)
												{
													rowRatePart["delete"] = true;
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}

			ds.Tables.Add(tbRateMatrixResult);
			ds.Tables.Add(tbRatePartsResult);
			// Stored so that XML and calculator output read this run's rows.
			dSetRatePermu = ds;
			// The season cache is released after one run; a second call to this method starts
			// from an empty one.
			HTSeasonObjects = new Hashtable();

			return ds;
		}

		/// <summary>
		/// Writes surviving rows as rate elements, with a single amount for one-part rows and
		/// ratePart children for rows that have a reference. ToDate starts as a placeholder that is
		/// replaced at the end.
		/// </summary>
		private string getPermutationXML()
		{
			DataSet ds = dSetRatePermu == null?getPermutationTable():dSetRatePermu;
			StringBuilder sb = new StringBuilder();

			sb.Append(
				"<?xml version=\"1.0\" encoding=\"utf-8\"?>\n"+
				"<rates xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"\n"+
				"xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"\n"+
				"xmlns=\"http://localhost/myChamberDev/Rates.xsd\"\n"+
				"FromDate=\""+dateStart.ToString("yyyy-MM-dd")+"\" ToDate="+"\"__lastdate__\""+">\n");

			DateTime lastDate = DateTime.MinValue;

			foreach(DataRow row in ds.Tables[0].Rows)
			{
				string start = null;
				string end = null;
				start = DateTime.Parse(row["startDate"].ToString())
					.ToString("yyyy-MM-dd");

				end = DateTime.Parse(row["endDate"].ToString())
					.ToString("yyyy-MM-dd");

				if(!(bool)row["delete"] && row["reference"] == DBNull.Value )
				{
					sb.Append("<rate FromDate=\""+start+"\" ToDate=\""+
						end+"\" RateId=\""+row["rateId"]+"\">\n"+
						"<amount>"+row["rateAmount"]+"</amount>\n"+
						"</rate>\n");
				}
				else if(!(bool)row["delete"] && row["reference"] != DBNull.Value )
				{
					sb.Append("<rate FromDate=\""+start+"\" ToDate=\""+
						end+"\" RateId=\""+row["rateId"]+"\">\n");

					// Parts are matched here by reference only.
					DataRow[] rowsRP = ds.Tables[1].Select("reference = " + (int)row["reference"]);
                    for (int i = 0; i < rowsRP.Length; i++)
                    {
                        DataRow rowRP = rowsRP[i];
                        sb.Append("<ratePart startingDay=\"" + rowRP["startingday"] + "\"" +
                            " days=\"" + rowRP["noOfDays"] + "\"" +
                            " amount=\"" + rowRP["rateAmount"] + "\">\n" +
                            "</ratePart>\n");
                    }

					sb.Append("</rate>");
				}

				start = null;
				end = null;
			}

			// The last night is dateEnd minus one day; for example, a departure on the 10th writes
			// ToDate as the 9th.
			lastDate = DateTime.Parse(dateEnd.AddDays(-1).ToString());
			sb.Append("</rates>");

			return sb.ToString().Replace("__lastdate__", lastDate.ToString("yyyy-MM-dd"));
		}

        /// <summary>
        /// Feeds surviving rows to a RateCalculator that spans arrival to the last night. It
        /// returns null when the result table is empty.
        /// </summary>
        private RateCalculator getPermutations()
		{
			DataSet ds = dSetRatePermu == null?getPermutationTable():dSetRatePermu;
            RateCalculator rateCalculator = null;

			if(ds.Tables[0].Rows.Count > 0)
			{
				rateCalculator = new RateCalculator(dateStart, dateEnd.AddDays(-1));
			}

			foreach(DataRow row in ds.Tables[0].Rows)
			{
				string start = null;
				string end = null;
				start = DateTime.Parse(row["startDate"].ToString()).ToString("yyyy-MM-dd");

				end = DateTime.Parse(row["endDate"].ToString()).ToString("yyyy-MM-dd");

				if(!(bool)row["delete"] && row["reference"] == DBNull.Value )
				{
                    // A one-part row becomes an InventoryRate with a single per-night income value
                    // and keeps its override id.
                    var income = new ArrayList();
					income.Add(Convert.ToDouble(row["rateAmount"].ToString()));
                    var rateMatrix = new InventoryRate(Convert.ToDateTime(start.ToString()),
						Convert.ToDateTime(end.ToString()), 
						Convert.ToInt32(row["rateId"].ToString()),
						Convert.ToInt32(row["derivedrateId"].ToString()),
						Convert.ToInt32(row["invRate"].ToString()),
						income.ToArray(typeof(double)) as double[]);
					rateMatrix.RateOverrideIdV1 = row["RateOverrideIdV1"] == DBNull.Value ? 0 : Convert.ToInt32(row["RateOverrideIdV1"]);
					rateCalculator.IncludeRate(rateMatrix);
				}
				else if(!(bool)row["delete"] && row["reference"] != DBNull.Value )
				{
					// Multi-part rows become RateElement entries of amount, starting day and
					// nights, taken from parts with the same reference and derived id.
					DataRow[] rowsRP = ds.Tables[1].Select("reference = " + 
						Convert.ToInt32(row["reference"].ToString()) + " and derivedrateId = " + 
						Convert.ToInt32(row["derivedrateId"].ToString()));
                    ArrayList rowsRateParts = new ArrayList(rowsRP.Length);
                    foreach (DataRow rowRP in rowsRP)
                    {
                        rowsRateParts.Add(new RateElement(
										Convert.ToDouble(rowRP["rateAmount"].ToString()), 
										Convert.ToUInt32(rowRP["startingday"].ToString()),
                                        Convert.ToUInt32(rowRP["noOfDays"].ToString())));
                    }
                    rateCalculator.IncludeRate(new InventoryRate(Convert.ToDateTime(start.ToString()),
						Convert.ToDateTime(end.ToString()),
						Convert.ToInt32(row["rateId"].ToString()),
						Convert.ToInt32(row["derivedrateId"].ToString()),
						Convert.ToInt32(row["invRate"].ToString()),
						rowsRateParts.ToArray(typeof(RateElement)) as RateElement[]));
				}

				start = null;
				end = null;
			}
			return rateCalculator;
		}

		/// <summary>
		/// Returns only the first of LowestRates; an empty array or a missing calculator gives a
		/// new CombinedRate.
		/// </summary>
		private CombinedRate getOptimizedRate()
		{
            RateCalculator rateCalculator = this.getPermutations();

			if(rateCalculator == null)
				return new CombinedRate();

            CombinedRate[] bestRates = rateCalculator.LowestRates();

            if (bestRates.Length >= 1)
                return (CombinedRate)bestRates[0];

			return new CombinedRate();
		}
		
		/// <summary>
		/// Loads plain inventory rates for the stay. Town and room are sent as
		/// innConstants.DefaultIDMinusOne, and an empty promo code is sent as a database null.
		/// </summary>
		private DataSet getRoomRateList()
		{
			SqlParameter[] paramsRateMatrix= new SqlParameter[13];
			paramsRateMatrix[0] = new SqlParameter("@adults",SqlDbType.Int);
			paramsRateMatrix[0].Value = adults;	
			paramsRateMatrix[1] = new SqlParameter("@persons",SqlDbType.Int);
			paramsRateMatrix[1].Value = Convert.ToInt32(adults) + Convert.ToInt32(children);				
			paramsRateMatrix[2] = new SqlParameter("@dateArrived",SqlDbType.DateTime);
			paramsRateMatrix[2].Value = dateStart;
			paramsRateMatrix[3] = new SqlParameter("@dateDeparted",SqlDbType.DateTime);
			paramsRateMatrix[3].Value = dateEnd;		
			paramsRateMatrix[4] = new SqlParameter("@sourceID",SqlDbType.Int);
			paramsRateMatrix[4].Value = sourceId;
			paramsRateMatrix[5] = new SqlParameter("@townID",SqlDbType.Int);
			paramsRateMatrix[5].Value = innConstants.DefaultIDMinusOne;
			paramsRateMatrix[6] = new SqlParameter("@clientID",SqlDbType.Int);
			paramsRateMatrix[6].Value = Convert.ToInt32(clientID);
			paramsRateMatrix[7] = new SqlParameter("@propertyID",SqlDbType.Int);
			paramsRateMatrix[7].Value = Convert.ToInt32(propertyID);	
			paramsRateMatrix[8] = new SqlParameter("@roomClassID",SqlDbType.Int);
			paramsRateMatrix[8].Value = roomClassId;
			paramsRateMatrix[9] = new SqlParameter("@roomID",SqlDbType.Int);
			paramsRateMatrix[9].Value = innConstants.DefaultIDMinusOne;	
			paramsRateMatrix[10] = new SqlParameter("@FolioItemDate",SqlDbType.DateTime);
			paramsRateMatrix[10].Value = null;	
			paramsRateMatrix[11] = new SqlParameter("@ratePlanID",SqlDbType.Int);
			paramsRateMatrix[11].Value = ratePlanID;
			paramsRateMatrix[12] = new SqlParameter("@ratePromoCode",SqlDbType.NVarChar,50);
			if (promoCode.Equals(string.Empty))
				paramsRateMatrix[12].Value = DBNull.Value;
			else
				paramsRateMatrix[12].Value = promoCode;
			return SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "dbo.get_inventory_rates", paramsRateMatrix);
		}
		
		/// <summary>
		/// Sends the same thirteen parameters as getRoomRateList to the derived-rate procedure, so
		/// both result sets describe the same stay and can be merged.
		/// </summary>
		private DataSet getDerivedRoomRateList()
		{
			SqlParameter[] paramsRateMatrix = new SqlParameter[13];
			paramsRateMatrix[0] = new SqlParameter("@adults",SqlDbType.Int);
			paramsRateMatrix[0].Value = adults;	
			paramsRateMatrix[1] = new SqlParameter("@persons",SqlDbType.Int);
			paramsRateMatrix[1].Value = Convert.ToInt32(adults) + Convert.ToInt32(children);				
			paramsRateMatrix[2] = new SqlParameter("@dateArrived",SqlDbType.DateTime);
			paramsRateMatrix[2].Value = dateStart;
			paramsRateMatrix[3] = new SqlParameter("@dateDeparted",SqlDbType.DateTime);
			paramsRateMatrix[3].Value = dateEnd;		
			paramsRateMatrix[4] = new SqlParameter("@sourceID",SqlDbType.Int);
			paramsRateMatrix[4].Value = sourceId;
			paramsRateMatrix[5] = new SqlParameter("@townID",SqlDbType.Int);
			paramsRateMatrix[5].Value = innConstants.DefaultIDMinusOne;
			paramsRateMatrix[6] = new SqlParameter("@clientID",SqlDbType.Int);
			paramsRateMatrix[6].Value = Convert.ToInt32(clientID);
			paramsRateMatrix[7] = new SqlParameter("@propertyID",SqlDbType.Int);
			paramsRateMatrix[7].Value = Convert.ToInt32(propertyID);	
			paramsRateMatrix[8] = new SqlParameter("@roomClassID",SqlDbType.Int);
			paramsRateMatrix[8].Value = roomClassId;
			paramsRateMatrix[9] = new SqlParameter("@roomID",SqlDbType.Int);
			paramsRateMatrix[9].Value = innConstants.DefaultIDMinusOne;	
			paramsRateMatrix[10] = new SqlParameter("@FolioItemDate",SqlDbType.DateTime);
			paramsRateMatrix[10].Value = null;	
			paramsRateMatrix[11] = new SqlParameter("@ratePlanID",SqlDbType.Int);
			paramsRateMatrix[11].Value = ratePlanID;
			paramsRateMatrix[12] = new SqlParameter("@ratePromoCode",SqlDbType.NVarChar, 50);
			if (promoCode.Equals(string.Empty))
				paramsRateMatrix[12].Value = DBNull.Value;
			else
				paramsRateMatrix[12].Value = promoCode;
			return SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "dbo.get_derived_rates", paramsRateMatrix);
		}





		/// <summary>
		/// Loads per-day override amounts; getPermutationTable reads the amount, rateID and
		/// dateStay columns from its first table.
		/// </summary>
		private DataSet getRateOverrideList()
		{
			SqlParameter[] paramsRateMatrix = new SqlParameter[10];
			
			paramsRateMatrix[0] = new SqlParameter("@clientID",SqlDbType.Int);
			paramsRateMatrix[0].Value = Convert.ToInt32(clientID);
			paramsRateMatrix[1] = new SqlParameter("@propertyID",SqlDbType.Int);
			paramsRateMatrix[1].Value = Convert.ToInt32(propertyID);	
			paramsRateMatrix[2] = new SqlParameter("@roomClassID",SqlDbType.Int);
			paramsRateMatrix[2].Value = roomClassId;
			paramsRateMatrix[3] = new SqlParameter("@sourceID",SqlDbType.Int);
			paramsRateMatrix[3].Value = sourceId;
			paramsRateMatrix[4] = new SqlParameter("@dateStart",SqlDbType.DateTime);
			paramsRateMatrix[4].Value = dateStart;
			paramsRateMatrix[5] = new SqlParameter("@dateEnd",SqlDbType.DateTime);
			paramsRateMatrix[5].Value = dateEnd;
			paramsRateMatrix[6] = new SqlParameter("@adults",SqlDbType.Int);
			paramsRateMatrix[6].Value = adults;	
			paramsRateMatrix[7] = new SqlParameter("@persons",SqlDbType.Int);
			paramsRateMatrix[7].Value = Convert.ToInt32(adults) + Convert.ToInt32(children);				
			paramsRateMatrix[8] = new SqlParameter("@ratePlanID",SqlDbType.Int);
			paramsRateMatrix[8].Value = ratePlanID;	
			paramsRateMatrix[9] = new SqlParameter("@ratePromoCode",SqlDbType.NVarChar, 50);
			if (promoCode.Equals(string.Empty))
				paramsRateMatrix[9].Value = DBNull.Value;
			else
				paramsRateMatrix[9].Value = promoCode;
			return SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_rateOverride_rates", paramsRateMatrix);
		}

		/// <summary>
		/// Takes the plan id as an argument because ApplyRateOverrideV1 also loads a derived rate's
		/// parent plan. The first call adopts the returned table, and later calls merge into it.
		/// </summary>
		private void GetRateOverrideV1(int ratePlanId)
		{
			SqlParameter[] paramsRateMatrix = new SqlParameter[9];

			paramsRateMatrix[0] = new SqlParameter("@clientID", Convert.ToInt32(clientID));
			paramsRateMatrix[1] = new SqlParameter("@propertyID", Convert.ToInt32(propertyID));
			paramsRateMatrix[2] = new SqlParameter("@roomClassID", roomClassId);
			paramsRateMatrix[3] = new SqlParameter("@sourceID", sourceId);
			paramsRateMatrix[4] = new SqlParameter("@dateStart", dateStart);
			paramsRateMatrix[5] = new SqlParameter("@dateEnd", dateEnd);
			paramsRateMatrix[6] = new SqlParameter("@adults", adults);
			paramsRateMatrix[7] = new SqlParameter("@persons", Convert.ToInt32(adults) + Convert.ToInt32(children));
			paramsRateMatrix[8] = new SqlParameter("@ratePlanID", ratePlanId);
			var dtTable = SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure,
				"Get_RateOverride_Rates_V1", paramsRateMatrix).Tables[0];
			if (DtRateOverrideV1 == null)
			{
				DtRateOverrideV1 = dtTable;
				return;
			}
			DtRateOverrideV1.Merge(dtTable);
		}

		/// <summary>
		/// ApplyRateOverrideV1 reads derivedOffsetAmount, derivedIsPercent and
		/// derivedFromRatePlanID from the first row of this result.
		/// </summary>
		private DataSet GetRateDetails(int rateId)
		{
			SqlParameter[] paramsRateDetails = new SqlParameter[1];

			paramsRateDetails[0] = new SqlParameter("@rateID", rateId);
			return SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure,
				"get_rates_detail", paramsRateDetails);
		}

        /// <summary>
        /// Carries a derived rate's offset and parent plan from ApplyRateOverrideV1 into
        /// CalculateOverRiddenRate.
        /// </summary>
        class DerivedRate
        {
            public int DeriveRateId { get; set; }
            public decimal DerivedOffsetAmount { get; set; }
            public bool DerivedIsPercent { get; set; }
            public int DerivedFromRatePlanId { get; set; }
        }
		/// <summary>
		/// A date is in season when some season row spans it inclusively and has the weekday column
		/// set; the column name is day plus the weekday name, such as daySunday.
		/// </summary>
		private bool fallIntoSeason(DataRow[] rows, DateTime date)
		{
			foreach(DataRow row in rows)
			{
				DateTime start = (DateTime)row["dateStart"];
				DateTime end = (DateTime)row["dateEnd"];

				if(date >= start && date <= end)
				{
					string day = "day" + date.DayOfWeek.ToString();
					if((bool)row[day])
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// True only when one parent season row and one derived season row both contain the date
		/// and both allow its weekday.
		/// </summary>
		private bool fallIntoDerivedSeason(DataRow[] rows, DateTime date, DataRow[] drows)
		{
			foreach(DataRow row in rows)
			{
				DateTime start = (DateTime)row["dateStart"];
				DateTime end = (DateTime)row["dateEnd"];

				if(date >= start && date <= end)
				{
					string day = "day" + date.DayOfWeek.ToString();
					if((bool)row[day])
					{
						foreach(DataRow drow in drows)
						{
							DateTime dstart = (DateTime)drow["dateStart"];
							DateTime dend = (DateTime)drow["dateEnd"];

							if(date >= dstart && date <= dend)
							{
								string dday = "day" + date.DayOfWeek.ToString();
								if((bool)drow[dday])
								{
									return true;
								}
							}
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Queries seasons with status 1 and returns only rows with active = 1, or null when the
		/// procedure yields no table; the columns argument receives the table's columns.
		/// </summary>
		private DataRow[] getRateSeasonInfo(int rateId, ref DataColumnCollection columns)
		{
			SqlParameter[] paramsRateSeason= new SqlParameter[2];
			paramsRateSeason[0] = new SqlParameter("@RateID",SqlDbType.Int);
			paramsRateSeason[0].Value = rateId;	
			paramsRateSeason[1] = new SqlParameter("@status",SqlDbType.Int);
			paramsRateSeason[1].Value = 1;

			DataSet ds = SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_season_info_byrateid", paramsRateSeason);
			if(ds.Tables.Count < 1)
				return null;
			
			tbRateSeason = ds.Tables[0];
			columns = tbRateSeason.Columns;
			return tbRateSeason.Select("active = 1");
		}
		/// <summary>
		/// Returns the whole season table; getPermutationTable calls it with -1 to get the season
		/// columns for the synthetic override season.
		/// </summary>
		private DataTable getRateSeasonTable(int rateId, ref DataColumnCollection columns)
		{
			SqlParameter[] paramsRateSeason = new SqlParameter[2];
			paramsRateSeason[0] = new SqlParameter("@RateID", SqlDbType.Int);
			paramsRateSeason[0].Value = rateId;
			paramsRateSeason[1] = new SqlParameter("@status", SqlDbType.Int);
			paramsRateSeason[1].Value = 1;
			DataSet ds = SqlHelper.ExecuteDataset(ConnBraviRel, CommandType.StoredProcedure, "get_season_info_byrateid", paramsRateSeason);
			if (ds.Tables.Count < 1)
				return null;

			tbRateSeason = ds.Tables[0];
			return tbRateSeason;
		}

		/// <summary>
		/// Deserializes rates XML into CalculateLowestRate.rates through XmlSerializer, reading the
		/// string as UTF-8 bytes.
		/// </summary>
		private CalculateLowestRate.rates _LoadRates(string xml)
		{
			XmlSerializer xsl = new XmlSerializer(typeof(CalculateLowestRate.rates));

			MemoryStream mem = new MemoryStream(Encoding.UTF8.GetBytes(xml));
		
			CalculateLowestRate.rates rates = xsl.Deserialize(mem) as CalculateLowestRate.rates;
			mem.Close();
			mem = null;
			xsl = null;

			return rates;
		}

		/// <summary>
		/// Builds a RateCalculator from deserialized rates. A rate whose first item is a ratePart
		/// is read as parts. Otherwise its items are read as nightly doubles with derived id 0 and
		/// invRate 1, and rates with no items are skipped.
		/// </summary>
		private RateCalculator _LoadRateCalculator(CalculateLowestRate.rates Source)
		{
			RateCalculator calc = null;
			
			if(Source != null)
			{
				calc = new RateCalculator(Source.FromDate, Source.ToDate);

				foreach(CalculateLowestRate.rate rateSource in Source.rate)
				{
					if(rateSource.Items.Count > 0)
					{
						try
						{
							if(rateSource.Items[0] is CalculateLowestRate.ratePart)
							{								
								ArrayList rows = new ArrayList(rateSource.Items.Count);

								foreach(CalculateLowestRate.ratePart row in rateSource.Items)
								{
									rows.Add(new RateElement(row.amount, row.startingDay, row.days));
								}

								calc.IncludeRate(new InventoryRate(rateSource.FromDate, rateSource.ToDate
									, rateSource.RateId, rows.ToArray(typeof(RateElement)) as RateElement[]));
								
							}
							else
							{
								ArrayList incomes = new ArrayList(rateSource.Items.Count);

								foreach(double row in rateSource.Items)
								{
									incomes.Add(row);
								}

								calc.IncludeRate(new InventoryRate(rateSource.FromDate, rateSource.ToDate, 
									rateSource.RateId, 0, 1, incomes.ToArray(typeof(double)) as double[]));
							}
						}
						catch
						{
							// A failure on any rate drops the whole calculator, so the method
							// returns null rather than a partly built one.
							calc = null;
							break;
						}
					}
				}

			}


			return calc;
		}
	}


}
