/*
 * Manages the list of words in special_words. GetSpecialWords returns every word sorted by text,
 * Insert adds a word after checking it is not empty and not already present, and Delete removes
 * it.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedSpecialWords
    {
        private SharedConnectData conn = new SharedConnectData();
        private string word;

        public string Word { get => word; set => word = value; }

        /// <summary>
        /// Each word comes back as its own instance with only Word set; on a database error the
        /// failure is logged and the list collected so far, possibly empty, is returned.
        /// </summary>
        public List<SharedSpecialWords> GetSpecialWords()
        {
            List<SharedSpecialWords> arraySpecialWord = new List<SharedSpecialWords>();
            try {
                conn.dataSql = conn.PeldevioGetDataSql("SELECT s.* FROM special_words s ORDER BY s.word;");

                foreach (DataRow row in conn.dataSql.Rows)
                {
                    arraySpecialWord.Add(new SharedSpecialWords {
                        Word = row["word"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                conn.WriteLog(ex.ToString());
            }
            return arraySpecialWord;
        }

        public void Insert(string word)
        {
            try
            {
                // The word is processed by ReplaceStringToSql before the checks, so both the
                // emptiness test and the duplicate lookup see the processed text rather than the
                // raw input.
                word = conn.ReplaceStringToSql(word);
                if (!string.IsNullOrEmpty(word))
                {
                    if (string.IsNullOrEmpty(conn.PeldevioSelectField("SELECT s.word FROM special_words s WHERE s.word='" + word + "'; ", "word")))
                    {
                        conn.PeldevioSqlCommand("INSERT INTO special_words(word) VALUES('" + word + "');");
                    }
                    else
                    {
                        // Reached when the same word is already stored, so duplicates are rejected
                        // with an exception instead of being ignored.
                        throw new Exception("มีรายการอยู่แล้ว");
                    }
                }
                else
                {
                    throw new Exception("กรุณาระบุ คำ");
                }
            }
            catch (Exception ex)
            {
                // Every failure, including both validation errors above, reaches the caller as a
                // plain Exception that carries only the original message.
                throw new Exception(ex.Message);
            }
        }

        public void Delete(string word)
        {
            // Removes every row whose word matches exactly; deleting a word that is not stored
            // does nothing.
            conn.PeldevioSqlCommand("DELETE FROM special_words WHERE word='" + SharedSqlText.Escape(word) + "'; ");
        }
    }
}
