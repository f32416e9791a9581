/*
 * Keeps a local database copy of competitions in step with the server and submits entries to it.
 * When a refresh is asked for, GetAllCompetitions pulls competitions and the ids of entered
 * competitions. UpdateDatabaseWithAPIData then rebuilds the four tables in one transaction, with
 * UpdateChildRecord linking children to parents by local id. Results are always read back from the
 * local tables. EnterCompetition maps local ids back to server ids before posting.
 */
using FENTARO.StudentApp.Models;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FENTARO.StudentApp
{
	public class CompetitionManager : ManualBaseManager<Competition>
	{
		public override string Identifier
		{
			get { return "Competitions"; }
		}

		private void UpdateDatabaseWithAPIData(List<Competition> competitions, List<string> entered)
		{
			DBConnection.RunInTransaction(() =>
			{
				// CompetitionEntryResponse is dropped as well, so any locally stored responses are
				// discarded on every refresh.
				DBConnection.DropTable<Competition>();
				DBConnection.DropTable<CompetitionEntryResponse>();
				DBConnection.DropTable<CompetitionQuestion>();
				DBConnection.DropTable<CompetitionQuestionResponseOption>();
				DBConnection.CreateTable<Competition>();
				DBConnection.CreateTable<CompetitionEntryResponse>();
				DBConnection.CreateTable<CompetitionQuestion>();
				DBConnection.CreateTable<CompetitionQuestionResponseOption>();

				foreach (Competition comp in competitions)
				{
					// Entered comes only from the server id list, so a competition missing from it
					// stays false after the rebuild.
					if (entered.Contains(comp.Id))
					{
						comp.Entered = true;
					}
					DBConnection.Insert(comp);
					// Insert must already have set comp.LocalId, because each question stores it
					// as its parent link.
					foreach (CompetitionQuestion cq in comp.CompetitionQuestions)
					{
						UpdateChildRecord(cq, "CompetitionId", comp.LocalId);
						foreach (CompetitionQuestionResponseOption option in cq.CompetitionQuestionResponseOptions)
						{
							UpdateChildRecord(option, "CompetitionQuestionId", cq.LocalId);
						}
					}
				}
			});
		}

		/// <summary>
		/// Writes parentId into the property named parentProperty, then either updates the row with
		/// the same Id, reusing its LocalId, or inserts a new row. The name is looked up only among
		/// T's own declared properties, so an inherited or misspelled name makes First throw and
		/// aborts the transaction.
		/// </summary>
		private int UpdateChildRecord<T>(T item, string parentProperty, int parentId) where T : LocalDBBaseModel, new()
		{
			int localRecordId = 0;
			T existing = DBConnection.Table<T>().Where(x => x.Id == item.Id).FirstOrDefault();
			typeof(T).GetTypeInfo().DeclaredProperties.Where(x => x.Name == parentProperty).First().SetValue(item, parentId);
			if (existing != null)
			{
				localRecordId = existing.LocalId;
				item.LocalId = localRecordId;
				DBConnection.Update(item);
			}
			else
			{
				localRecordId = DBConnection.Insert(item);
			}

			return localRecordId;
		}

		public async Task<List<Competition>> GetAllCompetitions(bool forceRefresh = false)
		{
			if (forceRefresh)
			{
				try
				{
					// Both remote calls finish before any table is touched, so a failure in either
					// leaves the local data intact and only shows the toast.
					UpdateDatabaseWithAPIData(await this.PullLatestAsync(), await GetEnteredComps());
				}
				catch (Exception ex)
				{
					"Something went wrong while retrieving competitions. Please try again later.".ToToast(ToastNotificationType.Info);
				}
			}

			List<Competition> comps = DBConnection.Table<Competition>().ToList();
			foreach (Competition comp in comps)
			{
				// Questions keep table order while options are sorted by Order; each competition
				// and each question costs one extra query.
				comp.CompetitionQuestions = new ObservableCollection<CompetitionQuestion>(DBConnection.Table<CompetitionQuestion>().Where(x => x.CompetitionId == comp.LocalId).ToList());
				foreach (CompetitionQuestion cq in comp.CompetitionQuestions)
				{
					cq.CompetitionQuestionResponseOptions =
						new ObservableCollection<CompetitionQuestionResponseOption>(
							DBConnection.Table<CompetitionQuestionResponseOption>().Where(x => x.CompetitionQuestionId == cq.LocalId)
							.OrderBy(x => x.Order)
							.ToList()
						);
				}
			}

			return comps;
		}

		public async Task<List<string>> GetEnteredComps()
		{
			// When offline or without a token the result is empty, so a refresh then marks no
			// competition as entered.
			if (!CrossConnectivity.Current.IsConnected)
			{
				return new List<string>();
			}

			if (string.IsNullOrEmpty(Settings.AzureAuthToken))
			{
				return new List<string>();
			}

			try
			{
				using (var client = new HttpClient())
				{
					client.DefaultRequestHeaders.Add("ZUMO-API-VERSION", "2.0.0");
					if (client.DefaultRequestHeaders.Contains("X-ZUMO-AUTH"))
					{

						client.DefaultRequestHeaders.Remove("X-ZUMO-AUTH");
					}

					if (!string.IsNullOrEmpty(Settings.AzureAuthToken))
					{
						client.DefaultRequestHeaders.Add("X-ZUMO-AUTH", Settings.AzureAuthToken);
					}

					var response = await client.GetAsync($"{ Keys.AzureDomain}/api/v1/competitions/enter");
					response.EnsureSuccessStatusCode();

					var json = await response.Content.ReadAsStringAsync();
					return JsonConvert.DeserializeObject<List<string>>(json);
				}
			}
			catch (Exception ex)
			{
				throw;
			}
		}

		public async Task<bool> EnterCompetition(Competition comp, List<CompetitionEntryResponse> responses)
		{
			try
			{
				var request = new CompetitionEntryRequest() { CompetitionId = comp.Id, Responses = new List<CompetitionEntryRequestResponses>() };
				foreach (CompetitionEntryResponse item in responses)
				{
					// item.CompetitionQuestionId holds a local id: a response with 3 finds the
					// question whose LocalId is 3 and sends its server Id, or null if no question
					// matches.
					var compQuestion = comp.CompetitionQuestions.Where(x => x.LocalId == item.CompetitionQuestionId).FirstOrDefault();
					var response = new CompetitionEntryRequestResponses()
					{
						CompetitionQuestionId = compQuestion?.Id,
						TextResponse = item.TextResponse,
					};
					// A zero option id means no option was chosen, so only the text response is
					// sent.
					if (item.CompetitionQuestionResponseOptionId > 0)
					{
						response.CompetitionQuestionResponseOptionId = compQuestion?.CompetitionQuestionResponseOptions.Where(x => x.LocalId == item.CompetitionQuestionResponseOptionId).FirstOrDefault()?.Id;
					}

					request.Responses.Add(response);
				}

				using (HttpClient client = new HttpClient())
				{
					var content = new StringContent(JsonConvert.SerializeObject(request), System.Text.Encoding.UTF8, "application/json");
					client.DefaultRequestHeaders.Add("ZUMO-API-VERSION", "2.0.0");
					client.DefaultRequestHeaders.Add("X-ZUMO-AUTH", Settings.AzureAuthToken);

					var response2 = await client.PostAsync(new System.Uri(Keys.AzureDomain + "api/v1/competitions/enter"), content);
					if (response2.IsSuccessStatusCode)
					{
						// The stored row is looked up by server Id and flagged; the comp object
						// passed in is left unchanged.
						Competition competition = DBConnection.Table<Competition>().Where(x => x.Id == comp.Id).FirstOrDefault();
						if (competition != null)
						{
							competition.Entered = true;
							DBConnection.Update(competition);
						}
						return true;
					}
					else if (response2.StatusCode == System.Net.HttpStatusCode.BadRequest)
					{
						string error = await response2.Content.ReadAsStringAsync();
						// The body is parsed as JSON only when it contains "message" in any
						// casing, and its message field is then shown as a toast.
						if (error.ToLower().Contains("message"))
						{
							dynamic o = JsonConvert.DeserializeObject(error);
							string errorMessage = o.message;
							if (!string.IsNullOrEmpty(errorMessage))
							{
								errorMessage.ToToast(ToastNotificationType.Info);
							}
						}
						return false;
					}
					// Any other failing status, or an exception, returns false without showing a
					// message.
					return false;
				}
			}
			catch (Exception ex)
			{
				return false;
			}
		}
	}
}
