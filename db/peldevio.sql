-- Queue database ("Peldevio", MariaDB): the tables and columns the client code uses, the functions its SQL calls,
-- and the reference rows the program needs. Load into an empty database: mariadb peldevio < db/peldevio.sql

-- GET_NUMBER(name) hands out 1, 2, 3... per name (queue numbers per day and category).
CREATE TABLE get_number (
  name VARCHAR(255) PRIMARY KEY, number INT NOT NULL
);
DELIMITER //
CREATE FUNCTION GET_NUMBER(p_name VARCHAR(255)) RETURNS INT MODIFIES SQL DATA
BEGIN
  INSERT INTO get_number(name, number) VALUES(p_name, 1) ON DUPLICATE KEY UPDATE number = number + 1;
  RETURN (SELECT number FROM get_number WHERE name = p_name);
END//
-- MySQL's ANY_VALUE, which MariaDB lacks (used with GROUP BY).
CREATE FUNCTION ANY_VALUE(v TEXT) RETURNS TEXT DETERMINISTIC RETURN v//
DELIMITER ;

CREATE TABLE appointment_vaccine (
  appointment_vaccine_id INT AUTO_INCREMENT PRIMARY KEY, appointment_confirm_type_name VARCHAR(255),
  appointment_confirm_type_name_1 VARCHAR(255), appointment_date DATE, appointment_dose_type_id VARCHAR(255),
  appointment_time TIME, cid VARCHAR(255), confirm_datetime DATETIME, hospital_appointment_slot_id VARCHAR(255),
  hospital_name VARCHAR(255), mobile_phone VARCHAR(255), person_age_year VARCHAR(255), person_name VARCHAR(255),
  person_risk_type_name VARCHAR(255), person_type_name VARCHAR(255), slot_no VARCHAR(255),
  vaccine_plan_1 VARCHAR(255), vaccine_plan_2 VARCHAR(255)
);
CREATE TABLE authen_list (
  claim_type VARCHAR(255), id INT, listname VARCHAR(255)
);
CREATE TABLE board_status (
  board_name VARCHAR(255), message VARCHAR(255)
);
CREATE TABLE board_status_room (
  board_name VARCHAR(255), room_code VARCHAR(255)
);
CREATE TABLE board_style (
  id INT AUTO_INCREMENT PRIMARY KEY, bg_color VARCHAR(255), bg_picture_link VARCHAR(255), body1_bg_color VARCHAR(255),
  body1_bold VARCHAR(255), body1_color VARCHAR(255), body1_size INT, body2_bg_color VARCHAR(255),
  body2_bold VARCHAR(255), body2_color VARCHAR(255), body2_size INT, clock_bg_color VARCHAR(255),
  clock_bold VARCHAR(255), clock_color VARCHAR(255), clock_size INT, color_label_size INT,
  footer1_bg_color VARCHAR(255), footer1_bold VARCHAR(255), footer1_color VARCHAR(255), footer1_size INT,
  footer2_bg_color VARCHAR(255), footer2_bold VARCHAR(255), footer2_color VARCHAR(255), footer2_size INT,
  header_bg_color VARCHAR(255), header_bold VARCHAR(255), header_color VARCHAR(255), header_size INT,
  style_name VARCHAR(255), title1_bg_color VARCHAR(255), title1_bold VARCHAR(255), title1_color VARCHAR(255),
  title1_size INT, title2_bg_color VARCHAR(255), title2_bold VARCHAR(255), title2_color VARCHAR(255), title2_size INT
);
CREATE TABLE booking_date (
  booking_date_id INT AUTO_INCREMENT PRIMARY KEY, booking_date DATE, booking_date_room VARCHAR(255),
  booking_date_runqueue INT, duration_id INT
);
CREATE TABLE booking_queue (
  booking_queue_id INT AUTO_INCREMENT PRIMARY KEY, apm_date DATE, apm_time_end TIME, apm_time_start TIME,
  app_user VARCHAR(255), cid VARCHAR(255), date DATE, department_code VARCHAR(255), duration_id INT,
  fname VARCHAR(255), hn VARCHAR(255), lname VARCHAR(255), oapp_id INT, pname VARCHAR(255), qnumber INT,
  queue_type VARCHAR(255), room_code VARCHAR(255), time TIME, vn VARCHAR(255)
);
CREATE TABLE category (
  category_name VARCHAR(255)
);
CREATE TABLE category_dental (
  category_treatment VARCHAR(255), categorydental_name VARCHAR(255)
);
CREATE TABLE category_walk (
  category_walk_id VARCHAR(255), room_code VARCHAR(255), walk_type VARCHAR(255)
);
CREATE TABLE category_xray (
  category_name VARCHAR(255)
);
CREATE TABLE claim_nhso_check (
  name VARCHAR(255), pttype VARCHAR(255)
);
CREATE TABLE claim_type (
  cid VARCHAR(255), claim_code VARCHAR(255), claim_name VARCHAR(255), claim_type VARCHAR(255),
  correlation_id VARCHAR(255), date DATE, default_message VARCHAR(255), hcode VARCHAR(255), time TIME, vn VARCHAR(255)
);
CREATE TABLE claim_type_log (
  claim_type_log_id INT AUTO_INCREMENT PRIMARY KEY, cid VARCHAR(255), claim_code VARCHAR(255),
  claim_name VARCHAR(255), claim_type VARCHAR(255), correlation_id VARCHAR(255), date DATE,
  default_message VARCHAR(255), hcode VARCHAR(255), time TIME, vn VARCHAR(255)
);
CREATE TABLE client_service (
  computer_name VARCHAR(255) PRIMARY KEY, room_code VARCHAR(255), service_name VARCHAR(255), system_queue_id INT,
  template_service_id INT, room_diag_id INT, use_hn INT, limit_queue INT DEFAULT 30
);
CREATE TABLE condition_check (
  condition_check_id INT AUTO_INCREMENT PRIMARY KEY, check_name VARCHAR(255)
);
CREATE TABLE create_patient (
  cid VARCHAR(255), date DATE, hn VARCHAR(255), time TIME
);
CREATE TABLE dental_queue (
  category_name VARCHAR(255), cid VARCHAR(255), date DATE, fname VARCHAR(255), hn VARCHAR(255), lname VARCHAR(255),
  pname VARCHAR(255), priority_opd_id INT, qnumber INT, room_dental_id INT, sex VARCHAR(255), status_id INT,
  status_open_vn INT, time TIME, visit_time TIME, vn VARCHAR(255)
);
CREATE TABLE dental_queue_call (
  queue_call_id INT AUTO_INCREMENT PRIMARY KEY, category_name VARCHAR(255), date DATE, hn VARCHAR(255), qnumber INT,
  room_dental_id INT, service_name VARCHAR(255), time TIME, vn VARCHAR(255)
);
CREATE TABLE dental_queue_log (
  category_name VARCHAR(255), cid VARCHAR(255), date DATE, fname VARCHAR(255), hn VARCHAR(255), lname VARCHAR(255),
  pname VARCHAR(255), priority_opd_id INT, qnumber INT, room_dental_id INT, room_name VARCHAR(255), sex VARCHAR(255),
  status_id INT, status_open_vn INT DEFAULT 1, time TIME, time_call TIME, time_success TIME, visit_time TIME,
  vn VARCHAR(255)
);
CREATE TABLE dental_template (
  dental_template_id INT AUTO_INCREMENT PRIMARY KEY, message VARCHAR(255), sound VARCHAR(255),
  template_name VARCHAR(255)
);
CREATE TABLE dental_template_room (
  dental_template_id INT, room_dental_id INT
);
CREATE TABLE department (
  department_code VARCHAR(255), department_name VARCHAR(255)
);
CREATE TABLE duration (
  duration_id INT AUTO_INCREMENT PRIMARY KEY, limitqueue INT, room_code VARCHAR(255), time_end TIME, time_start TIME
);
CREATE TABLE er_board (
  er_board_id INT AUTO_INCREMENT PRIMARY KEY, board_name VARCHAR(255), board_style_id INT DEFAULT 0,
  cut_lname TINYINT(1), description VARCHAR(255), read_sound INT, separatename TINYINT(1), show_queue VARCHAR(255),
  size_priority VARCHAR(255), visible_status TINYINT(1)
);
CREATE TABLE er_queue (
  category_name VARCHAR(255), cid VARCHAR(255), date DATE, fname VARCHAR(255), hn VARCHAR(255), lname VARCHAR(255),
  pname VARCHAR(255), priority_er_id INT, qnumber INT, room_code VARCHAR(255), sex VARCHAR(255), status_er_id INT,
  status_er_time TIME, status_id INT, status_open_vn INT DEFAULT 1, time TIME, time_out TIME, visit_time TIME,
  vn VARCHAR(255)
);
CREATE TABLE er_queue_call (
  queue_call_id INT AUTO_INCREMENT PRIMARY KEY, category_name VARCHAR(255), date DATE, hn VARCHAR(255), qnumber INT,
  room_code VARCHAR(255), service_name VARCHAR(255), status_er_id INT, time TIME, time_out TIME, vn VARCHAR(255)
);
CREATE TABLE er_queue_log (
  category_name VARCHAR(255), cid VARCHAR(255), date DATE, fname VARCHAR(255), hn VARCHAR(255), lname VARCHAR(255),
  pname VARCHAR(255), priority_er_id INT, qnumber INT, room_code VARCHAR(255), sex VARCHAR(255), status_id INT,
  status_open_vn INT, time TIME, time_call TIME, time_success TIME, visit_time TIME, vn VARCHAR(255)
);
CREATE TABLE except_authen (
  id INT AUTO_INCREMENT PRIMARY KEY, code VARCHAR(255)
);
CREATE TABLE face_sn (
  body_temp VARCHAR(255), card_no VARCHAR(255), computer_name VARCHAR(255), idcard_num VARCHAR(255), original_id INT,
  recg_id INT, serial_number VARCHAR(255), url_face VARCHAR(255)
);
CREATE TABLE finance_board (
  finance_board_id INT AUTO_INCREMENT PRIMARY KEY, board_name VARCHAR(255), board_style_id INT DEFAULT 0,
  close_queue_wait TINYINT(1) DEFAULT 0, cut_lname TINYINT(1), description VARCHAR(255), read_sound INT,
  show_queue VARCHAR(255)
);
CREATE TABLE finance_queue (
  category_name VARCHAR(255), cid VARCHAR(255), date DATE, fname VARCHAR(255), hn VARCHAR(255), lname VARCHAR(255),
  pname VARCHAR(255), qnumber INT, room_code VARCHAR(255), sex VARCHAR(255), status_id INT,
  status_open_vn INT DEFAULT 1, time TIME, visit_time TIME, vn VARCHAR(255)
);
CREATE TABLE finance_queue_call (
  queue_call_id INT AUTO_INCREMENT PRIMARY KEY, category_name VARCHAR(255), date DATE, hn VARCHAR(255), qnumber INT,
  room_code VARCHAR(255), service_name VARCHAR(255), time TIME, vn VARCHAR(255)
);
CREATE TABLE finance_queue_log (
  category_name VARCHAR(255), cid VARCHAR(255), date DATE, fname VARCHAR(255), hn VARCHAR(255), lname VARCHAR(255),
  pname VARCHAR(255), qnumber INT, room_code VARCHAR(255), sex VARCHAR(255), status_id INT, status_open_vn INT,
  time TIME, time_call TIME, time_success TIME, visit_time TIME, vn VARCHAR(255)
);
CREATE TABLE finance_system_nhso (
  nhso_code VARCHAR(255), nhso_name VARCHAR(255)
);
CREATE TABLE kiosk_check_doctorfee (
  condition_id INT AUTO_INCREMENT PRIMARY KEY, insurance_code VARCHAR(255), insurance_name VARCHAR(255),
  kiosk_menu_id INT
);
CREATE TABLE kiosk_check_nhso (
  condition_id INT AUTO_INCREMENT PRIMARY KEY, insurance_code VARCHAR(255), insurance_name VARCHAR(255),
  kiosk_menu_id INT
);
CREATE TABLE kiosk_day (
  day_code VARCHAR(255), day_format VARCHAR(255)
);
CREATE TABLE kiosk_department (
  department_code VARCHAR(255), kiosk_template_id INT, menucolor VARCHAR(255), open_menu VARCHAR(255)
);
CREATE TABLE kiosk_log_patient (
  computer_name VARCHAR(255), date DATE, hn VARCHAR(255), kiosk_menu_id INT, message_log TEXT, room_code VARCHAR(255),
  status_lab VARCHAR(255), status_xray VARCHAR(255), time TIME, vn VARCHAR(255)
);
CREATE TABLE kiosk_log_print (
  computer_name VARCHAR(255), date DATE, hn VARCHAR(255), time TIME, vn VARCHAR(255)
);
CREATE TABLE kiosk_log_smartcard (
  cid VARCHAR(255), computer_name VARCHAR(255), date DATE, hn VARCHAR(255), status VARCHAR(255), time TIME
);
CREATE TABLE kiosk_login (
  computer_name VARCHAR(255), template_id INT, user_id INT
);
CREATE TABLE kiosk_menu (
  kiosk_menu_id INT AUTO_INCREMENT PRIMARY KEY, bold TINYINT(1), check_vaccine TINYINT(1), claim_type_id VARCHAR(255),
  color_code VARCHAR(255), color_font VARCHAR(255), coming_type VARCHAR(255), department_code VARCHAR(255),
  holidays TINYINT(1), insurance_code VARCHAR(255), italic TINYINT(1), kiosk_template_id INT, limited_service INT,
  menu_name VARCHAR(255), not_catrgory TINYINT(1), open_priority TINYINT(1), open_register_clinic TINYINT(1),
  room_code VARCHAR(255), run_menu INT, time_close TIME, time_open TIME
);
CREATE TABLE kiosk_menu_color (
  color_code VARCHAR(255), color_css VARCHAR(255)
);
CREATE TABLE kiosk_menu_open (
  day_code VARCHAR(255), kiosk_menu_id INT
);
CREATE TABLE kiosk_nocheck_nhso (
  condition_id INT AUTO_INCREMENT PRIMARY KEY, insurance_code VARCHAR(255), insurance_name VARCHAR(255),
  kiosk_menu_id INT
);
CREATE TABLE kiosk_setting (
  btn_show TINYINT(1) DEFAULT 0, computer_name VARCHAR(255), nhso_map TINYINT(1) DEFAULT 0,
  nhso_show TINYINT(1) DEFAULT 0
);
CREATE TABLE kiosk_template (
  id INT AUTO_INCREMENT PRIMARY KEY, check_department VARCHAR(255), check_lock_appointment VARCHAR(255),
  check_lock_hn VARCHAR(255), check_nsho_pay VARCHAR(255), check_off_oapp VARCHAR(255), check_off_send VARCHAR(255),
  date_time DATETIME, template VARCHAR(255)
);
CREATE TABLE kiosk_template_department (
  department_code VARCHAR(255), kiosk_template_id INT
);
CREATE TABLE kiosk_working (
  computer_name VARCHAR(255), status_working VARCHAR(255)
);
CREATE TABLE lab_board (
  lab_board_id INT AUTO_INCREMENT PRIMARY KEY, board_name VARCHAR(255), board_style_id INT DEFAULT 0,
  cut_lname TINYINT(1), read_sound INT, show_queue VARCHAR(255)
);
CREATE TABLE lab_gen_queue (
  id INT AUTO_INCREMENT PRIMARY KEY, category_name VARCHAR(255), cid VARCHAR(255), date DATE, fname VARCHAR(255),
  hn VARCHAR(255), lname VARCHAR(255), pname VARCHAR(255), priority INT, qnumber INT, queue_type VARCHAR(255),
  room_code VARCHAR(255), sex VARCHAR(255), status_id INT, status_open_vn INT DEFAULT 1, time TIME, visit_time TIME,
  vn VARCHAR(255)
);
CREATE TABLE lab_queue (
  category_name VARCHAR(255), cid VARCHAR(255), date DATE, fname VARCHAR(255), hn VARCHAR(255), lname VARCHAR(255),
  pname VARCHAR(255), priority_opd_id INT, qnumber INT, room_code VARCHAR(255), sex VARCHAR(255), status_id INT,
  status_open_vn INT DEFAULT 1, time TIME, visit_time TIME, vn VARCHAR(255)
);
CREATE TABLE lab_queue_call (
  queue_call_id INT AUTO_INCREMENT PRIMARY KEY, category_name VARCHAR(255), date DATE, hn VARCHAR(255), qnumber INT,
  queue_type VARCHAR(255), room_code VARCHAR(255), service_name VARCHAR(255), time TIME, vn VARCHAR(255)
);
CREATE TABLE lab_queue_log (
  category_name VARCHAR(255), cid VARCHAR(255), date DATE, fname VARCHAR(255), hn VARCHAR(255), lname VARCHAR(255),
  pname VARCHAR(255), priority_opd_id INT, qnumber INT, room_code VARCHAR(255), sex VARCHAR(255), status_id INT,
  status_open_vn INT, time TIME, time_call TIME, time_success TIME, visit_time TIME, vn VARCHAR(255)
);
CREATE TABLE lab_room_counter (
  counter1 VARCHAR(255), counter2 VARCHAR(255), counter3 VARCHAR(255), counter4 VARCHAR(255), counter5 VARCHAR(255),
  express_ch INT, lab_room VARCHAR(255), user_id INT
);
CREATE TABLE lab_status (
  lab_status_id INT AUTO_INCREMENT PRIMARY KEY, lab_status VARCHAR(255)
);
CREATE TABLE lab_status_genq (
  lab_status_id INT AUTO_INCREMENT PRIMARY KEY, lab_status VARCHAR(255)
);
CREATE TABLE lab_track (
  lab_order_number VARCHAR(255), vn VARCHAR(255), hn VARCHAR(255), computer_name VARCHAR(255), staff VARCHAR(255),
  date DATE, time TIME
);
CREATE TABLE lab_type (
  id INT AUTO_INCREMENT PRIMARY KEY, coler VARCHAR(255), name VARCHAR(255), priority INT, room VARCHAR(255),
  type VARCHAR(255)
);
CREATE TABLE message_board_queue (
  message VARCHAR(255), room_code VARCHAR(255)
);
CREATE TABLE mobile_lab_head_no_show (
  lab_head_name VARCHAR(255)
);
CREATE TABLE month (
  month_code VARCHAR(255) PRIMARY KEY, month_name VARCHAR(255)
);
CREATE TABLE nhso_claim_log (
  nhso_claim_log_id INT AUTO_INCREMENT PRIMARY KEY, authencode VARCHAR(255), cancel TINYINT(1) DEFAULT 0,
  cancel_date DATETIME, canceler_cid VARCHAR(255), cid VARCHAR(255), claim_seq VARCHAR(255), dataerror TEXT,
  date DATE, hn VARCHAR(255), recorder_pid VARCHAR(255), service_date DATETIME, time TIME,
  transaction_id VARCHAR(255), vn VARCHAR(255)
);
CREATE TABLE nhso_hospital_in_area (
  hospital_code VARCHAR(255), hospital_name VARCHAR(255), hospital_province VARCHAR(255), hospital_set VARCHAR(255)
);
CREATE TABLE nhso_hospital_in_area_template (
  hospital_code VARCHAR(255), hospital_name VARCHAR(255), hospital_province VARCHAR(255), hospital_set VARCHAR(255),
  template_id INT
);
CREATE TABLE nhso_insurance (
  nhso_insurance_id INT AUTO_INCREMENT PRIMARY KEY, hospital_set VARCHAR(255), insurance_code VARCHAR(255),
  insurance_name VARCHAR(255), insurance_out_code VARCHAR(255), insurance_out_province VARCHAR(255),
  main_inscl VARCHAR(255), nhso_check_id INT, sub_inscl VARCHAR(255), sub_inscl_name VARCHAR(255)
);
CREATE TABLE nhso_insurance_address (
  nhso_insurance_address_id INT AUTO_INCREMENT PRIMARY KEY, amphur_code VARCHAR(255), insurance_code VARCHAR(255),
  moo VARCHAR(255), nhso_insurance_id INT, province_code VARCHAR(255), tambon_code VARCHAR(255)
);
CREATE TABLE nhso_insurance_in_area (
  id INT AUTO_INCREMENT PRIMARY KEY, hospital_code VARCHAR(255), insurance_code VARCHAR(255), main_inscl VARCHAR(255),
  sub_inscl VARCHAR(255), template_id INT
);
CREATE TABLE nhso_insurance_log (
  aumphur_name VARCHAR(255), card_id VARCHAR(255), date DATE, expire_date VARCHAR(255), hn VARCHAR(255),
  hosmain_name VARCHAR(255), hospital_main VARCHAR(255), hospital_main_op VARCHAR(255), hospital_sub VARCHAR(255),
  insurance_code VARCHAR(255), insurance_code_change VARCHAR(255), insurance_code_check VARCHAR(255),
  insurance_in_province VARCHAR(255), main_inscl VARCHAR(255), main_inscl_name VARCHAR(255), message_log TEXT,
  moo VARCHAR(255), province VARCHAR(255), start_date VARCHAR(255), sub_inscl VARCHAR(255),
  sub_inscl_name VARCHAR(255), time TIME, tumbon_name VARCHAR(255)
);
CREATE TABLE nhso_insurance_template (
  id INT AUTO_INCREMENT PRIMARY KEY, template_name VARCHAR(255)
);
CREATE TABLE nhso_main_inscl (
  main_inscl VARCHAR(255), main_inscl_name VARCHAR(255)
);
CREATE TABLE nhso_sub_inscl (
  main_inscl VARCHAR(255), sub_inscl VARCHAR(255), sub_inscl_name VARCHAR(255)
);
CREATE TABLE nhso_token (
  cid VARCHAR(255), token TEXT
);
CREATE TABLE nhso_token_path (
  nhso_token_path_id INT AUTO_INCREMENT PRIMARY KEY, path_token VARCHAR(255)
);
CREATE TABLE online_docter (
  clinic VARCHAR(255), code VARCHAR(255), name VARCHAR(255), spclty VARCHAR(255)
);
CREATE TABLE online_holiday (
  id INT AUTO_INCREMENT PRIMARY KEY, holiday_date DATE, menu_id INT
);
CREATE TABLE online_information (
  address_edit VARCHAR(255), addrpart VARCHAR(255), amppart VARCHAR(255), chwpart VARCHAR(255), cid VARCHAR(255),
  date DATE, fullname VARCHAR(255), moopart VARCHAR(255), nameadd_edit VARCHAR(255), occupation_edit VARCHAR(255),
  phone_edit VARCHAR(255), status_edit VARCHAR(255), status_id INT, teladd_edit VARCHAR(255), time TIME,
  tmbpart VARCHAR(255)
);
CREATE TABLE online_login_log (
  cid VARCHAR(255), date DATE, hn VARCHAR(255), notify_status VARCHAR(255), status VARCHAR(255), system VARCHAR(255),
  time TIME
);
CREATE TABLE online_menu (
  menu_id INT AUTO_INCREMENT PRIMARY KEY, date_end DATE, menu_name VARCHAR(255), room_code VARCHAR(255),
  status_delete_menu VARCHAR(255) DEFAULT '0', status_open VARCHAR(255), time_close TIME, time_open TIME
);
CREATE TABLE online_menu_details (
  id INT AUTO_INCREMENT PRIMARY KEY, date DATE, doctor_code VARCHAR(255), limited_number INT, menu_docter_id INT,
  menu_id INT, status_delete_menu VARCHAR(255) DEFAULT '0'
);
CREATE TABLE online_menu_docter (
  menu_docter_id INT AUTO_INCREMENT PRIMARY KEY, docter_code VARCHAR(255), menu_id INT,
  status_delete_menu VARCHAR(255) DEFAULT '0'
);
CREATE TABLE online_menu_open (
  day_code VARCHAR(255), menu_id INT
);
CREATE TABLE online_menu_time (
  menu_time_id INT AUTO_INCREMENT PRIMARY KEY, limited_service INT, menu_details_id INT, menu_id INT,
  status_delete_menu VARCHAR(255) DEFAULT '0', time_finish TIME, time_start TIME
);
CREATE TABLE online_menu_time_open (
  day_code VARCHAR(255), menu_time_id INT
);
CREATE TABLE online_queue (
  online_queue_id INT AUTO_INCREMENT PRIMARY KEY, category_name VARCHAR(255), cid VARCHAR(255), date DATE,
  date_service DATE, docter_code VARCHAR(255), fullname VARCHAR(255), hn VARCHAR(255), menu_id INT, menu_time_id INT,
  phone_number VARCHAR(255), qnumber INT, queue_type VARCHAR(255), status_visit_code VARCHAR(255),
  symptom VARCHAR(255), time TIME
);
CREATE TABLE online_room_appointment (
  menu_id INT AUTO_INCREMENT PRIMARY KEY, date DATE, menu_name VARCHAR(255), room_code VARCHAR(255)
);
CREATE TABLE online_status_visit (
  status_visit_code VARCHAR(255), status_visit_name VARCHAR(255)
);
CREATE TABLE online_token_notify (
  id INT AUTO_INCREMENT PRIMARY KEY, access_token TEXT, cid VARCHAR(255)
);
CREATE TABLE opd_board (
  opd_board_id INT AUTO_INCREMENT PRIMARY KEY, allqueue TINYINT(1) DEFAULT 0, aptqueue TINYINT(1) DEFAULT 0,
  board_name VARCHAR(255), board_style_id INT DEFAULT 0, close_queue_wait TINYINT(1) DEFAULT 0, cut_lname TINYINT(1),
  description VARCHAR(255), orderbyqueue TINYINT(1) DEFAULT 0, popup_call TINYINT(1) DEFAULT 0,
  quantity TINYINT(1) DEFAULT 0, read_sound INT, show_elderly TINYINT(1), show_queue VARCHAR(255),
  switch_room TINYINT(1) DEFAULT 0
);
CREATE TABLE opd_group_type (
  group_id INT AUTO_INCREMENT PRIMARY KEY, group_type VARCHAR(255), run_queue VARCHAR(255)
);
CREATE TABLE opd_queue (
  birthday DATE, category_name VARCHAR(255), cid VARCHAR(255), date DATE, fname VARCHAR(255), hn VARCHAR(255),
  lname VARCHAR(255), pname VARCHAR(255), priority_opd_id INT, priority_peldevio_id INT, qnumber INT,
  room_code VARCHAR(255), run_queue VARCHAR(255), sex VARCHAR(255), slot_time TIME, slot_type INT DEFAULT 0,
  status_id INT, status_open_vn INT DEFAULT 1, time TIME, visit_time TIME, vn VARCHAR(255)
);
CREATE TABLE opd_queue_call (
  queue_call_id INT AUTO_INCREMENT PRIMARY KEY, category_name VARCHAR(255), date DATE, hn VARCHAR(255), qnumber INT,
  room_code VARCHAR(255), service_name VARCHAR(255), template_service_id INT, time TIME, vn VARCHAR(255)
);
CREATE TABLE opd_queue_diag (
  date DATE, fname VARCHAR(255), hn VARCHAR(255), lname VARCHAR(255), pname VARCHAR(255), priority_peldevio_id INT,
  queue_type VARCHAR(255), room_diag_id INT, status_id INT, time TIME, vn VARCHAR(255)
);
CREATE TABLE opd_queue_diag_call (
  opd_queue_diag_call_id INT AUTO_INCREMENT PRIMARY KEY, date DATE, hn VARCHAR(255), queue_type VARCHAR(255),
  room_diag_id INT, time TIME, vn VARCHAR(255)
);
CREATE TABLE opd_queue_log (
  category_name VARCHAR(255), cid VARCHAR(255), date DATE, fname VARCHAR(255), hn VARCHAR(255), lname VARCHAR(255),
  pname VARCHAR(255), priority_opd_id INT, qnumber INT, room_code VARCHAR(255), sex VARCHAR(255), status_id INT,
  status_open_vn INT, time TIME, time_call TIME, time_success TIME, visit_time TIME, vn VARCHAR(255)
);
CREATE TABLE opd_queue_online (
  vn VARCHAR(255)
);
CREATE TABLE opd_service_room_counter (
  counter1 VARCHAR(255), counter2 VARCHAR(255), room_name1 VARCHAR(255), room_name2 VARCHAR(255),
  template_service_id INT, user_id INT
);
CREATE TABLE opd_system (
  opd_system_id INT PRIMARY KEY, system_name VARCHAR(255)
);
CREATE TABLE other_kiosk (
  computer_name VARCHAR(255), qnumber INT, room_code VARCHAR(255)
);
CREATE TABLE other_queue (
  date DATE, qnumber INT, queue_type VARCHAR(255), room_code VARCHAR(255), status_id INT, time TIME
);
CREATE TABLE other_queue_call (
  other_queue_call_id INT AUTO_INCREMENT PRIMARY KEY, date DATE, qnumber INT, queue_type VARCHAR(255),
  room_code VARCHAR(255), service_name VARCHAR(255), time TIME
);
CREATE TABLE other_room (
  category_name VARCHAR(255), message VARCHAR(255), queue_lenght INT, room_code VARCHAR(255),
  sound_service VARCHAR(255)
);
CREATE TABLE other_service_point (
  room_code VARCHAR(255), service_name VARCHAR(255)
);
CREATE TABLE patient_data (
  category_name VARCHAR(255), date DATE, hn VARCHAR(255), qnumber INT, queue_type VARCHAR(255),
  room_code VARCHAR(255), time TIME, vn VARCHAR(255), walk_id VARCHAR(255)
);
CREATE TABLE patient_data_track (
  date DATE, queue_type VARCHAR(255), time TIME, vn VARCHAR(255)
);
CREATE TABLE patient_type (
  patient_name_id INT AUTO_INCREMENT PRIMARY KEY, patient_name VARCHAR(255)
);
CREATE TABLE peldevio_group_user (
  group_id INT AUTO_INCREMENT PRIMARY KEY, group_name VARCHAR(255)
);
CREATE TABLE peldevio_user (
  user_id INT AUTO_INCREMENT PRIMARY KEY, cid VARCHAR(255), fname VARCHAR(255), group_id INT, lname VARCHAR(255),
  open TINYINT(1) DEFAULT 1, password VARCHAR(255), prename_code VARCHAR(255), username VARCHAR(255)
);
CREATE TABLE peldevio_user_service (
  alert_queue_er TINYINT(1) DEFAULT 0, page_request VARCHAR(255), room_code VARCHAR(255), room_diag_id INT,
  room_template VARCHAR(255), status_id INT, user_id INT
);
CREATE TABLE pharmacy_board (
  pharmacy_board_id INT AUTO_INCREMENT PRIMARY KEY, board_name VARCHAR(255), board_style_id INT DEFAULT 0,
  ch_call INT, close_queue_over TINYINT(1) DEFAULT 0, close_queue_wait TINYINT(1) DEFAULT 0, cut_lname TINYINT(1),
  description VARCHAR(255), read_sound INT, show_queue VARCHAR(255), switch_fi_rx TINYINT(1)
);
CREATE TABLE pharmacy_condition (
  pharmacy_condition_id INT AUTO_INCREMENT PRIMARY KEY, condition_name VARCHAR(255)
);
CREATE TABLE pharmacy_condition_id_1 (
  code VARCHAR(255), condition_check_id INT, pharmacy_condition_id INT
);
CREATE TABLE pharmacy_condition_room (
  condition_id INT, room_code VARCHAR(255)
);
CREATE TABLE pharmacy_pridafen_board (
  pharmacy_pridafen_board_id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(255), parent_id INT
);
CREATE TABLE pharmacy_pridafen_call (
  pharmacy_pridafen_call_id INT AUTO_INCREMENT PRIMARY KEY, date DATE, hn VARCHAR(255), monitorqueue_no VARCHAR(255),
  service_name VARCHAR(255), vn VARCHAR(255)
);
CREATE TABLE pharmacy_pridafen_log (
  category_name VARCHAR(255), cid VARCHAR(255), date DATE, fname VARCHAR(255), hn VARCHAR(255), lname VARCHAR(255),
  pname VARCHAR(255), qnumber INT, room_code VARCHAR(255), sex VARCHAR(255), status_id INT, status_open_vn INT,
  time TIME, time_call TIME, time_success TIME, visit_time TIME, vn VARCHAR(255)
);
CREATE TABLE pharmacy_pridafen_queue (
  category_name VARCHAR(255), date DATE, fname VARCHAR(255), hn VARCHAR(255), lname VARCHAR(255),
  monitorqueue_dispense VARCHAR(255), pname VARCHAR(255), qnumber INT, room_code VARCHAR(255), status_id INT,
  vn VARCHAR(255)
);
CREATE TABLE pharmacy_pridafen_room (
  room_code VARCHAR(255), room_code_visit VARCHAR(255)
);
CREATE TABLE pharmacy_print_server (
  print_server VARCHAR(255)
);
CREATE TABLE pharmacy_queue (
  category_name VARCHAR(255), cid VARCHAR(255), date DATE, fname VARCHAR(255), hn VARCHAR(255), lname VARCHAR(255),
  pname VARCHAR(255), qnumber INT, queue_call_id INT, room_code VARCHAR(255), run_queue VARCHAR(255),
  sex VARCHAR(255), status_id INT, status_open_vn INT DEFAULT 1, status_pharmacy VARCHAR(255), time TIME,
  visit_time TIME, vn VARCHAR(255)
);
CREATE TABLE pharmacy_queue_call (
  queue_call_id INT AUTO_INCREMENT PRIMARY KEY, category_name VARCHAR(255), date DATE, hn VARCHAR(255), qnumber INT,
  queue_type VARCHAR(255), room_code VARCHAR(255), service_name VARCHAR(255), time TIME, vn VARCHAR(255)
);
CREATE TABLE pharmacy_queue_call_genq (
  queue_call_id INT AUTO_INCREMENT PRIMARY KEY, category_name VARCHAR(255), date DATE, hn VARCHAR(255), qnumber INT,
  room_code VARCHAR(255), service_name VARCHAR(255), time TIME, vn VARCHAR(255)
);
CREATE TABLE pharmacy_queue_genq (
  category_name VARCHAR(255), cid VARCHAR(255), date DATE, fname VARCHAR(255), hn VARCHAR(255), lname VARCHAR(255),
  pname VARCHAR(255), qnumber INT, room_code VARCHAR(255), run_queue VARCHAR(255), sex VARCHAR(255), status_id INT,
  status_open_vn INT DEFAULT 1, time TIME, visit_time TIME, vn VARCHAR(255)
);
CREATE TABLE pharmacy_queue_log (
  category_name VARCHAR(255), cid VARCHAR(255), date DATE, fname VARCHAR(255), hn VARCHAR(255), lname VARCHAR(255),
  pname VARCHAR(255), qnumber INT, room_code VARCHAR(255), sex VARCHAR(255), status_id INT, status_open_vn INT,
  time TIME, time_call TIME, time_success TIME, visit_time TIME, vn VARCHAR(255)
);
CREATE TABLE pharmacy_queue_log_genq (
  category_name VARCHAR(255), cid VARCHAR(255), date DATE, fname VARCHAR(255), hn VARCHAR(255), lname VARCHAR(255),
  pname VARCHAR(255), qnumber INT, room_code VARCHAR(255), sex VARCHAR(255), status_id INT, status_open_vn INT,
  time TIME, time_call TIME, time_success TIME, visit_time TIME, vn VARCHAR(255)
);
CREATE TABLE pharmacy_queue_pridafen (
  category_name VARCHAR(255), cid VARCHAR(255), date DATE, fname VARCHAR(255), hn VARCHAR(255), lname VARCHAR(255),
  pname VARCHAR(255), qnumber INT, room_code VARCHAR(255), sex VARCHAR(255), status_id INT, status_open_vn INT,
  time TIME, visit_time TIME, vn VARCHAR(255)
);
CREATE TABLE pharmacy_room_counter (
  counter1 VARCHAR(255), counter2 VARCHAR(255), counter3 VARCHAR(255), counter4 VARCHAR(255), counter5 VARCHAR(255),
  express_ch INT, pharmacy_room VARCHAR(255), user_id INT
);
CREATE TABLE pharmacy_system (
  pharmacy_system_id INT PRIMARY KEY, system_name VARCHAR(255)
);
CREATE TABLE pharmacy_typecondition (
  pharmacy_typecondition_id INT AUTO_INCREMENT PRIMARY KEY, condition_typename VARCHAR(255)
);
CREATE TABLE prename (
  prename_code VARCHAR(255), prename_name VARCHAR(255)
);
CREATE TABLE priority_color (
  priority_color_id INT AUTO_INCREMENT PRIMARY KEY, color_code VARCHAR(255), color_name VARCHAR(255)
);
CREATE TABLE priority_er (
  priority_er_id INT PRIMARY KEY, priority_color_id INT, priority_detail VARCHAR(255), priority_name VARCHAR(255),
  priority_text VARCHAR(255)
);
CREATE TABLE priority_opd (
  priority_opd_id INT PRIMARY KEY, priority_color_id INT, priority_name VARCHAR(255)
);
CREATE TABLE priority_rx (
  category_name VARCHAR(255), pharmacy_condition_id INT, priority_color_id INT, priority_name VARCHAR(255),
  priority_rx_id INT, room_code VARCHAR(255)
);
CREATE TABLE provider_oauth_token (
  id INT AUTO_INCREMENT PRIMARY KEY, access_token TEXT, expire_at DATETIME, refresh_token TEXT
);
CREATE TABLE queue_call_all (
  vn VARCHAR(255), time TIME
);
CREATE TABLE room (
  room_code VARCHAR(255) PRIMARY KEY, category_name VARCHAR(255), dental_room TINYINT(1),
  department_code VARCHAR(255), er_room TINYINT(1), finance_room TINYINT(1), lab_room TINYINT(1), limitqueue INT,
  room_genq_fi VARCHAR(255), room_name VARCHAR(255), rx_room TINYINT(1), xray_room TINYINT(1)
);
CREATE TABLE room_dental (
  room_dental_id INT AUTO_INCREMENT PRIMARY KEY, message VARCHAR(255), room_code VARCHAR(255), room_name VARCHAR(255),
  sound_service VARCHAR(255)
);
CREATE TABLE room_diag (
  room_diag_id INT AUTO_INCREMENT PRIMARY KEY, room_code VARCHAR(255), room_name VARCHAR(255), template_service_id INT
);
CREATE TABLE room_map (
  room_diag VARCHAR(255), room_sc VARCHAR(255)
);
CREATE TABLE service_point (
  room_code VARCHAR(255), service_name VARCHAR(255)
);
CREATE TABLE service_status (
  status_id INT AUTO_INCREMENT PRIMARY KEY, css_color VARCHAR(255), status_name VARCHAR(255)
);
CREATE TABLE service_status_er (
  status_id INT AUTO_INCREMENT PRIMARY KEY, date DATE, room_code VARCHAR(255), status_name VARCHAR(255), time TIME
);
CREATE TABLE service_time_er (
  status_id INT AUTO_INCREMENT PRIMARY KEY, checkout VARCHAR(255), room_code VARCHAR(255), status_er_id INT,
  time_out TIME, vn VARCHAR(255)
);
CREATE TABLE smartcard_data (
  addr_amphur VARCHAR(255), addr_house_no VARCHAR(255), addr_lane VARCHAR(255), addr_province VARCHAR(255),
  addr_road VARCHAR(255), addr_tambol VARCHAR(255), addr_village_no VARCHAR(255), address VARCHAR(255),
  birthday VARCHAR(255), birthday_year_string VARCHAR(255), citizen_id VARCHAR(255), en_firstname VARCHAR(255),
  en_lastname VARCHAR(255), en_middlename VARCHAR(255), en_prefix VARCHAR(255), expire VARCHAR(255),
  expire_string VARCHAR(255), issue VARCHAR(255), issuer VARCHAR(255), sex VARCHAR(255), th_firstname VARCHAR(255),
  th_lastname VARCHAR(255), th_middlename VARCHAR(255), th_prefix VARCHAR(255)
);
CREATE TABLE smartcard_data_photo (
  citizen_id VARCHAR(255), photo_bitmap LONGTEXT
);
CREATE TABLE sound_service (
  room_code VARCHAR(255), sound VARCHAR(255)
);
CREATE TABLE sound_system (
  sound_system_id INT AUTO_INCREMENT PRIMARY KEY, url VARCHAR(255)
);
CREATE TABLE special_words (
  word VARCHAR(255)
);
CREATE TABLE status_pharmacy (
  status_id INT AUTO_INCREMENT PRIMARY KEY, status_name VARCHAR(255)
);
CREATE TABLE system_queue (
  system_queue_id INT PRIMARY KEY, system_name VARCHAR(255)
);
CREATE TABLE system_setting (
  setting_name VARCHAR(255) PRIMARY KEY, description VARCHAR(255), list VARCHAR(255), status VARCHAR(255)
);
CREATE TABLE template_board_all (
  template_board_all_id INT AUTO_INCREMENT PRIMARY KEY, board_style_id INT, message VARCHAR(255), read_sound INT,
  template_name VARCHAR(255)
);
CREATE TABLE template_board_all_room (
  room_code VARCHAR(255), template_board_all_id INT
);
CREATE TABLE template_board_style (
  template_board_style_id INT AUTO_INCREMENT PRIMARY KEY, board_name VARCHAR(255)
);
CREATE TABLE template_service (
  template_service_id INT AUTO_INCREMENT PRIMARY KEY, message VARCHAR(255), message_diag VARCHAR(255),
  sound VARCHAR(255), sound_diag VARCHAR(255), template_name VARCHAR(255)
);
CREATE TABLE template_service_btn (
  room_code VARCHAR(255), service_name VARCHAR(255), template_service_id INT
);
CREATE TABLE template_service_room (
  room_code VARCHAR(255), template_service_id INT
);
CREATE TABLE template_sound (
  id INT AUTO_INCREMENT PRIMARY KEY, template VARCHAR(255)
);
CREATE TABLE template_sound_call (
  queue_call_id INT AUTO_INCREMENT PRIMARY KEY, category_name VARCHAR(255), date DATE, hn VARCHAR(255), qnumber INT,
  room_code VARCHAR(255), service_name VARCHAR(255), template_service_id INT, time TIME, vn VARCHAR(255)
);
CREATE TABLE template_sound_detail (
  id INT AUTO_INCREMENT PRIMARY KEY, room_code VARCHAR(255), template_id INT
);
CREATE TABLE track_monitorqueue (
  track_name VARCHAR(255) PRIMARY KEY, number_value INT
);
CREATE TABLE ward (
  category_name VARCHAR(255), name VARCHAR(255), ward VARCHAR(255)
);
CREATE TABLE xray_board (
  xray_board_id INT AUTO_INCREMENT PRIMARY KEY, board_name VARCHAR(255), board_style_id INT DEFAULT 0,
  cut_lname TINYINT(1), read_sound INT, show_queue VARCHAR(255)
);
CREATE TABLE xray_gen_queue (
  id INT AUTO_INCREMENT PRIMARY KEY, category_name VARCHAR(255), cid VARCHAR(255), date DATE, fname VARCHAR(255),
  hn VARCHAR(255), lname VARCHAR(255), pname VARCHAR(255), priority INT, qnumber INT, queue_type VARCHAR(255),
  room_code VARCHAR(255), sex VARCHAR(255), status_id INT, status_open_vn INT DEFAULT 1, time TIME, visit_time TIME,
  vn VARCHAR(255)
);
CREATE TABLE xray_queue (
  category_name VARCHAR(255), cid VARCHAR(255), date DATE, fname VARCHAR(255), hn VARCHAR(255), lname VARCHAR(255),
  pname VARCHAR(255), priority_opd_id INT, qnumber INT, room_code VARCHAR(255), sex VARCHAR(255), status_id INT,
  status_open_vn INT DEFAULT 1, time TIME, visit_time TIME, vn VARCHAR(255)
);
CREATE TABLE xray_queue_call (
  queue_call_id INT AUTO_INCREMENT PRIMARY KEY, category_name VARCHAR(255), date DATE, hn VARCHAR(255), qnumber INT,
  queue_type VARCHAR(255), room_code VARCHAR(255), service_name VARCHAR(255), time TIME, vn VARCHAR(255)
);
CREATE TABLE xray_queue_ipd (
  an VARCHAR(255), cid VARCHAR(255), date DATE, fname VARCHAR(255), hn VARCHAR(255), lname VARCHAR(255),
  pname VARCHAR(255), request_time TIME, sex VARCHAR(255), status_id INT, time TIME, ward VARCHAR(255),
  xn VARCHAR(255)
);
CREATE TABLE xray_queue_ipd_consult (
  an VARCHAR(255), category_name VARCHAR(255), cid VARCHAR(255), date DATE, fname VARCHAR(255), hn VARCHAR(255),
  lname VARCHAR(255), pname VARCHAR(255), qnumber INT, request_time TIME, sex VARCHAR(255), status_id INT,
  status_open_vn INT, time TIME, ward_id INT, xn VARCHAR(255)
);
CREATE TABLE xray_queue_ipd_consult_call (
  queue_call_id INT AUTO_INCREMENT PRIMARY KEY, an VARCHAR(255), category_name VARCHAR(255), date DATE,
  hn VARCHAR(255), qnumber INT, service_name VARCHAR(255), template_service_id INT, time TIME, ward_id INT
);
CREATE TABLE xray_queue_ipd_consult_log (
  an VARCHAR(255), category_name VARCHAR(255), cid VARCHAR(255), date DATE, fname VARCHAR(255), hn VARCHAR(255),
  lname VARCHAR(255), pname VARCHAR(255), qnumber INT, sex VARCHAR(255), status_id INT, status_open_vn INT, time TIME,
  time_call TIME, time_success TIME, ward VARCHAR(255), xn VARCHAR(255)
);
CREATE TABLE xray_queue_ipd_log (
  an VARCHAR(255), cid VARCHAR(255), date DATE, fname VARCHAR(255), hn VARCHAR(255), lname VARCHAR(255),
  pname VARCHAR(255), sex VARCHAR(255), status_id INT, status_open_vn INT, time TIME, time_call TIME,
  time_success TIME, ward VARCHAR(255), xn VARCHAR(255)
);
CREATE TABLE xray_queue_log (
  category_name VARCHAR(255), cid VARCHAR(255), date DATE, fname VARCHAR(255), hn VARCHAR(255), lname VARCHAR(255),
  pname VARCHAR(255), priority_opd_id INT, qnumber INT, room_code VARCHAR(255), sex VARCHAR(255), status_id INT,
  status_open_vn INT, time TIME, time_call TIME, time_success TIME, visit_time TIME, vn VARCHAR(255)
);
CREATE TABLE xray_room_counter (
  counter1 VARCHAR(255), counter2 VARCHAR(255), counter3 VARCHAR(255), counter4 VARCHAR(255), counter5 VARCHAR(255),
  express_ch INT, user_id INT, xray_room VARCHAR(255)
);
CREATE TABLE xray_status (
  xray_status_id INT AUTO_INCREMENT PRIMARY KEY, xray_status VARCHAR(255)
);
CREATE TABLE xray_status_genq (
  xray_status_id INT AUTO_INCREMENT PRIMARY KEY, xray_status VARCHAR(255)
);
CREATE TABLE xray_template_ipd_room (
  ward_id INT, xray_template_id INT
);
CREATE TABLE xray_template_ipd_service (
  template_service_id INT AUTO_INCREMENT PRIMARY KEY, message VARCHAR(255), message_diag VARCHAR(255),
  sound VARCHAR(255), sound_diag VARCHAR(255), template_name VARCHAR(255)
);
CREATE TABLE xray_template_ipd_service_btn (
  room_code VARCHAR(255), service_name VARCHAR(255), template_service_id INT
);
CREATE TABLE xray_template_ipd_service_room (
  room_code VARCHAR(255), template_service_id INT
);
CREATE TABLE xray_type (
  id INT AUTO_INCREMENT PRIMARY KEY, coler VARCHAR(255), name VARCHAR(255), priority INT, room VARCHAR(255),
  type VARCHAR(255)
);

INSERT INTO system_queue(system_queue_id, system_name) VALUES
  (1, 'ห้องตรวจ OPD'), (2, 'ห้องฉุกเฉิน ER'), (3, 'ห้องปฏิบัติการ Lab'), (4, 'ห้องเอกซเรย์ X-ray'), (5, 'การเงิน'),
  (6, 'ห้องยา'), (7, 'ทันตกรรม คัดกรอง'), (8, 'ทันตกรรม ตรวจรักษา'), (9, 'คิวอื่นๆ'), (10, 'ห้องยา Pridafen'),
  (11, 'ห้องตรวจแพทย์'), (12, 'Lab Gen Queue'), (13, 'X-ray Gen Queue'), (14, 'ห้องยา Gen Queue');
-- Every setting the code reads, empty, so each reader takes its default branch.
INSERT INTO system_setting(setting_name) VALUES
  ('CheckGenKeyOvst'), ('CheckNhso'), ('DpmColor'), ('KioskMenuByRoomCode'), ('NotCheckPttypeStatus'), ('NotNhso'),
  ('SettingStatusEr'), ('SmartCardPrintTwo'), ('TokenClaim'), ('UrlApiClaim'), ('UrlApiPeldevioClaim'),
  ('alterkiosk'), ('authen_code'), ('checkRunMenuKiosk'), ('check_holiday'), ('check_pttype_refer'),
  ('check_vaccine'), ('claimChk'), ('claimServiceCode'), ('close_change_insurance'), ('connection_lab_track'),
  ('convert_pname'), ('cut_zero_hn'), ('dental_board_diag'), ('dental_board_sc'), ('er_board_id'), ('er_emergency'),
  ('face_detection'), ('face_path_image'), ('finance_system_id'), ('form_design_pharmacy'),
  ('form_design_queue_other'), ('hospital_code'), ('hospital_name'), ('hosxp_version'), ('input_right_number'),
  ('insurance_payment'), ('ip_public'), ('kiosk_login'), ('kiosk_set_token'), ('kioskformtwo'),
  ('not_show_page_nhso'), ('not_update_er_regist'), ('notsent_expiredate'), ('opd_board_id'), ('opd_service_point'),
  ('opd_system_id'), ('open_board_call_all'), ('open_hn'), ('open_queue_other'), ('path_copy'), ('pharmacy_board_id'),
  ('pharmacy_queue_width'), ('pharmacy_system_id'), ('qnumber_width'), ('queuelist_show_hn'), ('read_sound_number'),
  ('regist_room'), ('regist_user'), ('right_appointment'), ('runMenuKiosk'), ('service_report'), ('sound_system'),
  ('sound_vaja'), ('split_fullname'), ('success_auto'), ('system_qn'), ('visitbefore'), ('xray_no_success_auto');
-- The report service (ApiPeldevioReport): the service stand-in, where peldevio_service.json points.
UPDATE system_setting SET list='http://127.0.0.1:5080' WHERE setting_name='service_report';
-- Queue status_id: 1 waiting, 2 called, 3 done, 4 waiting to be called again.
INSERT INTO service_status(status_id, status_name) VALUES (1, 'รอเรียก'), (2, 'เรียกแล้ว'), (3, 'เสร็จสิ้น'), (4, 'รอเรียกอีกครั้ง');
INSERT INTO lab_status_genq(lab_status_id, lab_status) VALUES (1, 'รอเรียก'), (2, 'เรียกแล้ว'), (3, 'เสร็จสิ้น'), (4, 'รอเรียกอีกครั้ง');
INSERT INTO xray_status_genq(xray_status_id, xray_status) VALUES (1, 'รอเรียก'), (2, 'เรียกแล้ว'), (3, 'เสร็จสิ้น'), (4, 'รอเรียกอีกครั้ง');
INSERT INTO status_pharmacy(status_id, status_name) VALUES (1, 'รอจัดยา'), (2, 'จัดยาแล้ว'), (3, 'จ่ายยาแล้ว');
INSERT INTO lab_status(lab_status_id, lab_status) VALUES (1, 'รอผล'), (2, 'ผลออกแล้ว');
-- Priorities as the HIS import writes them (pt_priority, er_emergency_type), with its default colour 5.
INSERT INTO priority_color(priority_color_id, color_name, color_code) VALUES (5, 'ขาว', '#FFFFFF');
INSERT INTO priority_opd(priority_opd_id, priority_name, priority_color_id) VALUES (0, 'ปกติ', 5), (1, 'ด่วน', 5), (2, 'ด่วนมาก', 5);
INSERT INTO priority_er(priority_er_id, priority_name, priority_color_id) VALUES
  (1, 'วิกฤต', 5), (2, 'ฉุกเฉิน', 5), (3, 'เร่งด่วน', 5), (4, 'ไม่เร่งด่วน', 5), (5, 'ทั่วไป', 5);
INSERT INTO online_status_visit(status_visit_code, status_visit_name) VALUES ('N', 'รอรับบริการ'), ('D', 'ยกเลิก');
-- day_format is DATE_FORMAT(CURDATE(),'%a'); day_code follows DAYOFWEEK.
INSERT INTO kiosk_day(day_code, day_format) VALUES
  ('1', 'Sun'), ('2', 'Mon'), ('3', 'Tue'), ('4', 'Wed'), ('5', 'Thu'), ('6', 'Fri'), ('7', 'Sat');
INSERT INTO month(month_code, month_name) VALUES
  ('01', 'มกราคม'), ('02', 'กุมภาพันธ์'), ('03', 'มีนาคม'), ('04', 'เมษายน'), ('05', 'พฤษภาคม'), ('06', 'มิถุนายน'),
  ('07', 'กรกฎาคม'), ('08', 'สิงหาคม'), ('09', 'กันยายน'), ('10', 'ตุลาคม'), ('11', 'พฤศจิกายน'), ('12', 'ธันวาคม');
INSERT INTO track_monitorqueue(track_name) VALUES ('monitorqueue_id');
